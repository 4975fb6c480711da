/*
 * One framed message is assembled over repeated calls to Read from a socket stream that may
 * deliver it in pieces. The eight-byte header is filled first, then checked and used to size Data,
 * and then Data is filled; the two counters keep the place between calls. The caller polls IsDone
 * or IsError, and after either is set Read does nothing more.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace HSServer {

/// <summary>
/// Сообщение с сервера, читается из потока по частям:
/// 06, 00, плагин-отправитель, плагин-получатель, длина (int32, big-endian), данные
/// </summary>
public class HSMessage {
	public const Byte Protocol = 6;
	public const Int32 HeaderLength = 8;

	private readonly Byte[] _header = new Byte[HeaderLength];
	private Int32 _headerRead;
	private Int32 _dataRead;

	public Int32 Sender { get; private set; }
	public Int32 Receiver { get; private set; }
	public Byte[] Data { get; private set; }
	public Boolean IsDone { get; private set; }
	public Boolean IsError { get; private set; }

	/// <summary>
	/// Читает из потока доступные байты сообщения, не дожидаясь остальных
	/// </summary>
	public void Read(NetworkStream stream) {
		if (IsDone || IsError) return;

		while (_headerRead < HeaderLength) {
			// With nothing buffered, Read returns at once instead of blocking, and the next call
			// resumes at _headerRead.
			if (!stream.DataAvailable) return;
			Int32 read = stream.Read(_header, _headerRead, HeaderLength - _headerRead);
			// A read of zero bytes means the connection was closed, so the message ends in error.
			if (read <= 0) { IsError = true; return; }
			_headerRead += read;
			if (_headerRead < HeaderLength) continue;

			// The length is big-endian on any host; for example, bytes 00 00 01 00 give 256.
			Int32 length = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(_header, 4));
			if (_header[0] != Protocol || length < 0) { IsError = true; return; }
			Sender = _header[2];
			Receiver = _header[3];
			// A length of zero gives an empty Data, the data loop is skipped, and the message is
			// done in the same call.
			Data = new Byte[length];
		}

		while (_dataRead < Data.Length) {
			if (!stream.DataAvailable) return;
			Int32 read = stream.Read(Data, _dataRead, Data.Length - _dataRead);
			if (read <= 0) { IsError = true; return; }
			_dataRead += read;
		}
		IsDone = true;
	}

	public override String ToString() {
		return String.Format("protocol={0}, sender={1}, receiver={2}, header={3}/{4}, data={5}/{6}, done={7}, error={8}",
			_header[0], Sender, Receiver, _headerRead, HeaderLength, _dataRead, Data != null ? Data.Length : -1, IsDone, IsError);
	}
}

}
