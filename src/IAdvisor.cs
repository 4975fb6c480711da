/// <summary>
/// Интерфейс советчика
/// </summary>
public interface IAdvisor
{
    void Start();
    void UpdateAdvisor();
    void Stop();
}
