using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;
using UnityEngine;

namespace HSServer {

/// <summary>
/// Внутреннее представление сообщения на отправку
/// </summary>
internal class SendData {
    public byte PluginID;
	public Byte[] Data;

	public SendData(byte pluginID, Byte[] data) {
		PluginID = pluginID;
		Data = data;
	}
}

public class HSConnection: IDisposable {
    private TcpClient _client;
	private NetworkStream _stream;
	private volatile Boolean _connect = false;
	private volatile Boolean _disconnecting = false;
	private ManualResetEvent _sendEvent = new ManualResetEvent(false);
	private ManualResetEvent _msgEvent = new ManualResetEvent(false);
	private ManualResetEvent _diconnectEvent = new ManualResetEvent(false);
	private Queue<HSEvent> _msgQueue = new Queue<HSEvent>();
	private Queue<SendData> _sendQueue = new Queue<SendData>();

	// Оптимизация, чтобы не дергать проверку соединения слишком часто, поскольку
	// проверка вызывает исключение, когда с сервера получено 0 байт и соединение закрыто
	private DateTime _connectionCheckTime = DateTime.Now;

	// Последнее успешно принятое сообщение
	private HSMessage _lastMessage = new HSMessage();
	
	public HSConnection(HSCallback callback) {
		Callback = callback;
		Host = String.Empty;
		Port = 0;
		MessagesSent = 0;
		MessagesReceived = 0;
		_disconnecting = false;
		Connected = false;
		
		Thread connectThread = new Thread(ConnectThread);
		connectThread.Start();
		
		Thread sendThread = new Thread(SendThread);
		sendThread.Start();
		
		Thread processThread = new Thread(ProcessThread);
		processThread.Start();
	}
	public HSCallback Callback { get; set; }
	public String Host { get; private set; }
	public Int32 Port { get; private set; }
	
	/// <summary>
	/// Количество отправленных сообщений
	/// </summary>
	public Int32 MessagesSent { get; private set; }
	
	/// <summary>
	/// Количество принятых сообщений
	/// </summary>
	public Int32 MessagesReceived { get; private set; }
	public Boolean Connected { get; private set; }
    
	/// <summary>
	/// Признак того, был-ли объект удален
	/// </summary>
	/// <value><c>true</c> if this instance is disposed; otherwise, <c>false</c>.</value>
	public Boolean IsDisposed { get; private set; }
    
	/// <summary>
	/// Создает объект, использует функции класса TCPClient .NET
	/// </summary>
	public Boolean Connect(String host, Int32 port, Boolean keepAlive) {
		if (IsDisposed)
			throw new System.ObjectDisposedException("HSConnection");

		lock (_sendQueue) {
			_sendQueue.Clear();
		}
		lock (_msgQueue) {
			_msgQueue.Clear();
		}

		try {
			Disconnect(true);
			_diconnectEvent.Reset();
			_client = new TcpClient();
			_client.ReceiveBufferSize = 20 * 1024;
		} catch (System.Exception e) {
		    _client = null;
			Debug.LogError("HSConnection.Connect: Failed to create TcpClient:\n" + e);
			return false;
		}

		Host = host;
		Port = port;
		MessagesSent = 0;
		MessagesReceived = 0;
		_connect = true;

		return true;
	}

	/// <summary>
	/// Завершает соединение с сервером
	/// </summary>
	public void Disconnect(Boolean wait) {
		// Сообщение о дисконнекте будет отправлено только если соединение уже было установлено и 
		// пользователь запросил его закрытие. В том случае, если произошла ошибка соединения, 
		// дисконнект будет вызван автоматически, а сообщение не будет отправлено.
		if (!Connected)
			return;
	
		_disconnecting = true;
		
		if (wait)
			_diconnectEvent.WaitOne();

		DispatchEvent(new HSEvent(HSEventType.Disconnected));
	}

	/// <summary>
	/// Уничтожает объект
	/// </summary>
	public void Dispose() {
		IsDisposed = true;
		_sendEvent.Set();
		Disconnect(true);
		_msgEvent.Set();
	}
	
	/// <summary>
	/// Добавляет сообщение в очередь на отправку
	/// </summary>
	/// <param name='pluginID'>идентификатор плагина</param>
	public void Send (Byte pluginID, Byte[] data) {
		if (IsDisposed || _disconnecting) return;

		var sendData = new SendData(pluginID, data);

		lock (_sendQueue) {
			_sendQueue.Enqueue(sendData);
		}
		_sendEvent.Set();
	}
	
	/// <summary>
	/// Цикл отправки сообщений на сервер.Сообщения складываются в очередь _sendQueue,
	/// в цикле рассылки мы берем их (если они есть там) и отсылаем.
	/// </summary>
	private void SendThread() {
		while (!IsDisposed) {
			SendData m = null;
			
			// Если мы закрываем соединение, то отправка следующих сообщений не нужна;
			if (!_disconnecting) {
				if (_sendQueue != null) {
					lock (_sendQueue) {
						if (_sendQueue.Count > 0)
							m = _sendQueue.Dequeue();
					}
				}
			} 

			if (m != null) {
				Send(m);
				continue;
			}
            
			// Если мы получили уведомление, то ждать будем бесконечно
			//   Порядок важен: сброс после ожидания, затем снова проверка очереди (иначе сигнал теряется)
			if (_sendEvent != null) {
				_sendEvent.WaitOne();
				_sendEvent.Reset();
			}
		}
	}
    
	/// <summary>
	/// Выбирает из очереди сообщения с сервера и вызывает функцию обратной связи для каждого сообщения
	/// </summary>
	private void ProcessThread() {
		// Два условия выхода: сообщения закончились и мы удалены
		
		while (true) {
			HSEvent m = null;
			if (_msgQueue != null) {
				lock (_msgQueue) {
					if (_msgQueue.Count > 0)
						m = _msgQueue.Dequeue();
				}
			}

			if (m != null) {
				try {
					Callback(m);
				} catch (System.Exception e) {
					Debug.LogError("HSConnection.ProcessThread: callback error:\n" + e);
				}
				continue;
			}

			// Если мы получили уведомление, то выходим из цикла
			if (IsDisposed)
				break;

			// Если мы получили уведомление, то ждать будем бесконечно				 
			// Порядок важен: сброс после ожидания, затем снова проверка очереди (иначе сигнал теряется)
			if (_msgEvent != null) {
				_msgEvent.WaitOne();
				_msgEvent.Reset();
			}
		}
	}
	
	/// <summary>
	/// Выполняет соединение с сервером
	/// </summary>
	private void ConnectThread() {
		while (!IsDisposed) {
			while (!_connect) {
				// Ждем появления флага подключения (метод Connect выставит его в True)
				Thread.Sleep(50);
				if (IsDisposed) break;
			}
			if (IsDisposed) break;
			_connect = false;

			// Соединяемся:
			DispatchEvent(new HSEvent(HSEventType.Connecting));
			try {
				_client.Connect(Host, Port);
				_stream = _client.GetStream();
				
				DispatchEvent(new HSEvent(HSEventType.Connected));
			} catch (SocketException e) {
				Error(e);
				CleanConnection();
				continue;
			} catch (System.Exception e) {
				Error(e.Message);
				CleanConnection();
				continue;
			}
			
			// Если мы дожили досюда, то соединение прошло успешно и мы можем начать принимать данные
			
			Connected = true;

			var receiveLoopResult = ReceiveDataLoop();
			if (!receiveLoopResult) {
				DispatchEvent(new HSEvent(HSEventType.Disconnected));
			}			
			CleanConnection();
		}
	}

	private void CleanConnection() {
		Connected = false;
		if (_stream != null) {
			_stream.Close();
			_stream.Dispose();
		}
		if (_client != null) _client.Close();
		_stream = null;
		_client = null;

		_disconnecting = false;

		_diconnectEvent.Set();
	}
	
	/// <summary>
	/// Принимает сообщения с сервера
	/// </summary>
	/// <returns>
	/// 'true' - если соединение было нормально закрыто (_disconnecting = true)
	/// 'false' - если соединение было разорвано неожиданно
	/// </returns>
	private Boolean ReceiveDataLoop() {
		// Цикл завершается при следующих событиях:
		// 1. Клиент отсоединился (_disconnecting = false)
		// 2. Объект был удален (disposed = true)
		while (!IsDisposed && !_disconnecting) {
			try {
				if (!ReadMessage())
					return false;
			} catch (SocketException e) {
				Error(e);
			} catch (Exception e) {
			    Error(e.ToString());
				break;
			}
		} 
		
		return true;
	}
	
	private Boolean DoCheckConnection() {
		if (DateTime.Now.Subtract(_connectionCheckTime).TotalSeconds < 5f)
			return Connected;
				
		_connectionCheckTime = DateTime.Now;
		return CheckConnection();
	}

	private Boolean CheckConnection() {
		try {
			if (_client == null || _client.Client == null || !_client.Client.Connected) {
			   Connected = false;
				return false;				
			}
			
			Boolean part1 = _client.Client.Poll(0, SelectMode.SelectRead);
			if (!part1) {
				Connected = true;
				return true;
			}
			
			byte[] buffer = new byte[1];
			var recvd = _client.Client.Receive(buffer, SocketFlags.Peek);
			Connected = !(recvd == 0);

			if (!Connected) {
				return false;
			}
			return Connected;
		} catch {
			Connected = false;
			return false;
		}
	}

	/// <summary>
	/// Читает сообщение из потока.
	/// </summary>
	/// <returns>
	/// 'true' - нормально (есть сообщения и мы их полностью прочитали)
	/// 'false' - соединение было разорвано неожиданно
	/// </returns>
	private Boolean ReadMessage() {
		while (true) {	// Бесконечный цикл полного чтения сообщений

			if (!DoCheckConnection()) {
				// Соединение было закрыто сервером: выходим
				return false;
			}

			// Выходим, если закрывается клиент
			if (_disconnecting || _stream == null || _client == null) return true;
			
			if (!_stream.DataAvailable) {
				Thread.Sleep(50);
				continue;
			}
			
			HSMessage message = new HSMessage(); 
			// Сообщение формируется через несколько циклов - последовательно
			while (true) {

				// Отслеживаем закрытие клиента, иначе цикл может не закончиться
				if (_disconnecting || _stream == null || _client == null) 
					return true;
				
				if (!DoCheckConnection()) {
					// Соединение было закрыто сервером: выходим
					return false;
				}
					
		        message.Read(_stream);

				// Сообщение полностью получено: завершаем цикл
				if (message.IsDone) 
					break;

				if (message.IsError) {
					Debug.LogError("HSConnection.ReadMessage: message read error. Message:\n"+message+
						"\nLast message:\n"+(_lastMessage != null ? _lastMessage.ToString() : "NONE"));
					return false;
				}

				Thread.Sleep(100);
			}
			
			++MessagesReceived;
			DispatchEvent(new HSEvent(HSEventType.Message, message.Receiver, message.Data));
			_lastMessage = message;
			
			if (_disconnecting || _stream == null) 
				break; // Сразу выходим, если мы закрылись
		}
		
		return true;
	}
	
	private void Error(SocketException e) {
		Error(String.Format("+{0};{1};{2}", e.SocketErrorCode, e.ErrorCode, e.Message));
	}
	
	private void Error(String message) {
		DispatchEvent(new HSEvent(HSEventType.Error, -1, null, message));
        Disconnect(false);
	}

	private void Send(SendData sendData) {
		if (_disconnecting || _stream == null) return;
			
		try {
			var data = sendData.Data;
			var pluginId = sendData.PluginID;
			
			var ms = new MemoryStream();
			var writer = new BinaryWriter(ms);
			writer.Write((Byte)6);	// Протокол 
			writer.Write((Byte)0);		// РЕЗЕРВ: тип сообщения (StreamMessageType)                                      
			writer.Write(pluginId);		// ID плагина-отправителя
			writer.Write(pluginId);		// ID плагина-получателя

			writer.Write(IPAddress.HostToNetworkOrder(data.Length));
			writer.Write(data);

			var buffer = ms.ToArray();
			if (_stream == null) return;
			_stream.Write(buffer, 0, buffer.Length);
			++MessagesSent;
			writer.Close();
			ms.Close();
		} catch {
		}
	}

	private void DispatchEvent(HSEvent e) {
		lock (_msgQueue) {
			_msgQueue.Enqueue(e);
		}
		_msgEvent.Set();
	}
}


}
/* End Of File */
