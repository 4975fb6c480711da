using DictionaryInfo;
using Braredex.Vikings.Server.API;

/// <summary>
/// Интерфейс биллинга
/// </summary>
public interface IBilling
{
    /// <summary>
    /// Событие загрузки цен
    /// </summary>
    event EmptyHandler OnPriceLoad;
    /// <summary>
    /// Событие завершения покупки
    /// </summary>
    event EmptyHandler OnBuyResponse;
	/// <summary>
	/// Инициализация
	/// </summary>
	void Init();
	/// <summary>
	/// Покупка
	/// </summary>
    /// <param name="proposalId">Id вставшего ожидать оффера</param>
    void Buy(string item, int proposalId, string transactionId, string price, string currency);
	/// <summary>
	/// Подписатся на события
	/// </summary>
	void SubscribeEvents();
	/// <summary>
	/// Отписатся от событий
	/// </summary>
	void UnsubscribeEvents();
    /// <summary>
    /// Тестовая покупка
    /// </summary>
    void TestBuy(int proposalId, string transactionId);

    void Dispose();

    void FireOnBuyResponse();
}
