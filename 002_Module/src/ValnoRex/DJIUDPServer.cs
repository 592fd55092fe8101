/*
 * Runs a UDP endpoint bound to loopback. Start closes any earlier socket, binds a new one and
 * hands it to a fresh background thread; Stop detaches the socket under the lock and then closes
 * it. After every wait, the receive thread compares the socket it holds with the current one, so a
 * thread whose socket was replaced or closed ends without reporting anything. Datagrams and error
 * codes reach their events through BRIRERELThreading dispatch, and SendDataTo sends from whatever
 * socket is current.
 */
using Base.TOOL;
using COMMON;
using BRIREREL;
using BRIRERELProtocol;
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using BRIREREL.Foundations;
using UnityEngine;
namespace ValnoRex
{
	public enum DJIUDPServerErrorCode
	{
		NoError,
		StartError,
		RecvError
	}
	public delegate void DJIUDPServerRecvHandler(string clientIp, int clientPort, byte[] message);
	/// <summary>
	/// Receives datagrams on a UDP port of this machine (loopback) on a background thread. OnRecvData and OnError
	/// are raised on the main thread; OnError gets NoError after each successful start.
	/// </summary>
	public class DJIUDPServer
	{
		public event DJIUDPServerRecvHandler OnRecvData;
		public event Action<DJIUDPServerErrorCode> OnError;

		/// <summary>
		/// Guards mClient and mPort, which both the main thread and the receive thread read.
		/// </summary>
		private readonly object mLock = new object();
		private int mPort;
		private UdpClient mClient;
		private BRIRERELThreading mThreading;

		public DJIUDPServer(int port)
		{
			mPort = port;
		}

		public bool Start()
		{
			return Start(mPort);
		}

		public bool Start(int port)
		{
			Stop();
			mThreading = MonoSingleton<BRIRERELThreading>.Instance;
			UdpClient client;
			try
			{
				client = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
			}
			catch (Exception)
			{
				// When binding fails, the earlier socket is already closed and mClient stays null.
				RaiseError(DJIUDPServerErrorCode.StartError);
				return false;
			}
			lock (mLock)
			{
				mPort = port;
				mClient = client;
			}
			// The socket is passed as the thread argument, so each thread checks its own socket
			// against mClient; as a background thread it doesn't keep the process alive.
			Thread thread = new Thread(ReceiveLoop);
			thread.IsBackground = true;
			thread.Name = "DJIUDPServer";
			thread.Start(client);
			RaiseError(DJIUDPServerErrorCode.NoError);
			return true;
		}

		public void Stop()
		{
			UdpClient client;
			lock (mLock)
			{
				// mClient is cleared before Close, so the woken receive thread finds a mismatch
				// and returns without raising RecvError.
				client = mClient;
				mClient = null;
			}
			if (client != null)
			{
				client.Close();
			}
		}

		public bool SendDataTo(string ip, int port, byte[] data)
		{
			UdpClient client;
			lock (mLock)
			{
				client = mClient;
			}
			// Returns false if the server isn't started or data is null.
			if (client == null || data == null)
			{
				return false;
			}
			try
			{
				// True only when the whole array went out; an ip that can't be parsed throws
				// inside the try and gives false.
				return client.Send(data, data.Length, new IPEndPoint(IPAddress.Parse(ip), port)) == data.Length;
			}
			catch (Exception)
			{
				return false;
			}
		}

		private void ReceiveLoop(object state)
		{
			UdpClient client = (UdpClient)state;
			// Reused for every Receive, which overwrites it with the sender's address.
			IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
			while (true)
			{
				byte[] data;
				try
				{
					data = client.Receive(ref remote);
				}
				catch (Exception)
				{
					data = null;
				}
				// Closing the socket in Stop ends the wait too (with an exception or an empty datagram): only a server
				// still running goes on.
				lock (mLock)
				{
					if (client != mClient)
					{
						return;
					}
				}
				// A failure on the current socket is reported once and then the thread ends;
				// receiving needs another Start.
				if (data == null)
				{
					RaiseError(DJIUDPServerErrorCode.RecvError);
					return;
				}
				// Copied to locals because the next Receive may overwrite remote before the
				// dispatched lambda runs.
				string ip = remote.Address.ToString();
				int port = remote.Port;
				mThreading.DispatchOnMainThread(() =>
				{
					if (OnRecvData != null)
					{
						OnRecvData(ip, port, data);
					}
				});
			}
		}

		private void RaiseError(DJIUDPServerErrorCode code)
		{
			// Dispatching lets the receive thread report errors while subscribers still get
			// OnError on the main thread.
			mThreading.DispatchOnMainThread(() =>
			{
				if (OnError != null)
				{
					OnError(code);
				}
			});
		}
	}
}
