namespace Server {

/// <summary>
/// Плагины-получатели на сервере (байты 2 и 3 заголовка сообщения)
/// </summary>
public enum ReceiverTypesSend {
	LOGIN = 0,
	GAME = 1
}

}
