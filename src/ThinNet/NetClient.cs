using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace ThinNet
{
	/// <summary>
	/// A TCP socket client. A message travels as one frame: the command (uint32), the body length
	/// (int32), both big-endian, then the body. Connect runs on a background thread, which then reads
	/// frames and hands each to OnMessage. Messages sent before the connection is up wait and go out
	/// in order once it is. A failed connect or a lost connection is logged; the next Connect starts
	/// over.
	/// </summary>
	public abstract class NetClient
	{
		readonly object sync = new object();
		readonly Queue<byte[]> pending = new Queue<byte[]>();
		TcpClient tcp;
		NetworkStream stream;

		/// <summary>Called on the reading thread for each message the server sends.</summary>
		protected abstract void OnMessage(uint cmd, byte[] data);

		public void Connect(string host, int port)
		{
			TcpClient client = new TcpClient();
			lock (sync)
			{
				if (tcp != null)
				{
					tcp.Close();
				}
				tcp = client;
				stream = null;
			}
			Thread thread = new Thread(() => Run(client, host, port));
			thread.IsBackground = true;
			thread.Start();
		}

		public void Send(uint cmd, byte[] data)
		{
			byte[] frame = new byte[8 + data.Length];
			BinaryPrimitives.WriteUInt32BigEndian(frame, cmd);
			BinaryPrimitives.WriteInt32BigEndian(frame.AsSpan(4), data.Length);
			Array.Copy(data, 0, frame, 8, data.Length);
			lock (sync)
			{
				if (stream == null)
				{
					pending.Enqueue(frame);
					return;
				}
				try
				{
					stream.Write(frame, 0, frame.Length);
				}
				catch (IOException e)
				{
					CLogger.LogError("TCP send failed: " + e.Message);
				}
			}
		}

		void Run(TcpClient client, string host, int port)
		{
			try
			{
				client.Connect(host, port);
				NetworkStream s = client.GetStream();
				lock (sync)
				{
					if (tcp != client)
					{
						return;
					}
					stream = s;
					while (pending.Count > 0)
					{
						byte[] frame = pending.Dequeue();
						s.Write(frame, 0, frame.Length);
					}
				}
				byte[] head = new byte[8];
				while (ReadFull(s, head))
				{
					byte[] body = new byte[BinaryPrimitives.ReadInt32BigEndian(head.AsSpan(4))];
					if (!ReadFull(s, body))
					{
						break;
					}
					OnMessage(BinaryPrimitives.ReadUInt32BigEndian(head), body);
				}
				if (tcp == client)
				{
					CLogger.LogError("TCP " + host + ":" + port + " closed by the server");
				}
			}
			catch (Exception e)
			{
				if (tcp == client)
				{
					CLogger.LogError("TCP " + host + ":" + port + " failed: " + e.Message);
				}
			}
			finally
			{
				lock (sync)
				{
					if (tcp == client)
					{
						tcp = null;
						stream = null;
					}
				}
				client.Close();
			}
		}

		static bool ReadFull(NetworkStream s, byte[] buffer)
		{
			int read = 0;
			while (read < buffer.Length)
			{
				int n = s.Read(buffer, read, buffer.Length - read);
				if (n == 0)
				{
					return false;
				}
				read += n;
			}
			return true;
		}
	}
}
