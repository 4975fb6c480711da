using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Data;
using UnityEngine;
using Xunit;

// The connection: a command goes out framed through the Socket, the framed reply is routed to its plugin.
public class ConnectionTests
{
	[Fact]
	public void CommandGoesOutFramedAndTheReplyIsRoutedToItsPlugin()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		var core = new GameObject("Core").AddComponent<Core>();
		byte[] header = new byte[8];
		string sent = null;
		Task server = Task.Run(() =>
		{
			using (var stream = listener.AcceptTcpClient().GetStream())
			{
				ReadAll(stream, header);
				var payload = new byte[IPAddress.NetworkToHostOrder(BitConverter.ToInt32(header, 4))];
				ReadAll(stream, payload);
				sent = Encoding.UTF8.GetString(payload);
				byte[] reply = Encoding.UTF8.GetBytes("[{\"e\":\"aln.inf\",\"aln\":{\"aid\":42,\"n\":\"Wolves\"}},{\"e\":\"act.ain\"}]");
				stream.Write(new byte[] { 6, 0, 1, 1 }, 0, 4);
				stream.Write(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(reply.Length)), 0, 4);
				stream.Write(reply, 0, reply.Length);
				stream.ReadByte(); // until the client closes
			}
		});
		AllianceData info = null;
		CoreBase.Server.Alliance.AllianceInfo += data => info = data;

		CoreBase.Socket.GameConnect("127.0.0.1", port);
		RunFramesUntil(() => CoreBase.Socket.IsGameConnected);
		CoreBase.Server.Alliance.GetAllianceInfo(42);
		RunFramesUntil(() => info != null);

		Assert.Equal(new byte[] { 6, 0, 1, 1 }, header[..4]);
		var command = SimpleJson.JSON.Parse(sent)[0];
		Assert.Equal("act.ain", command["e"].Value);
		Assert.Equal(42, command["aid"].AsInt);
		Assert.Equal("Wolves", info.Name);
		Assert.False(Server.BasePlugin.IsWaitCommand);
		UnityEngine.Object.Destroy(core.gameObject);
		Host.RunFrame(0.02f);
		Assert.True(server.Wait(5000));
		listener.Stop();
	}

	private static void ReadAll(Stream stream, byte[] buffer)
	{
		for (int read = 0; read < buffer.Length;)
			read += stream.Read(buffer, read, buffer.Length - read);
	}

	private static void RunFramesUntil(Func<bool> done)
	{
		for (int i = 0; i < 500 && !done(); i++)
		{
			Host.RunFrame(0.02f);
			System.Threading.Thread.Sleep(10);
		}
		Assert.True(done());
	}
}
