namespace HSServer {

/// <summary>
/// Функция обратной связи соединения: вызывается в потоке обработки для каждого события
/// </summary>
public delegate void HSCallback(HSEvent e);

}
