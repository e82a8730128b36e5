using Game;
using ThinNet;

namespace UI
{
	/// <summary>
	/// The game's TCP link that Lua drives through LuaGame: login connects to the server,
	/// writeSendMsgQueue sends one message, and each message the server sends is queued on
	/// EventFetch for the Lua handlers of its command.
	/// </summary>
	public class TcpLcClient : NetClient
	{
		static TcpLcClient instance;

		public static TcpLcClient GetInstance()
		{
			if (instance == null)
			{
				instance = new TcpLcClient();
			}
			return instance;
		}

		public void login(string server, int port)
		{
			Connect(server, port);
		}

		public void writeSendMsgQueue(uint cmd, byte[] data)
		{
			Send(cmd, data);
		}

		protected override void OnMessage(uint cmd, byte[] data)
		{
			EventFetch.GetInstance().SendNetEvent(cmd, data, true);
		}
	}
}
