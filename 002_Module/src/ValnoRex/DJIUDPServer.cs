using Base.TOOL;
using COMMON;
using BRIREREL;
using BRIRERELProtocol;
using System.Net.Sockets;
using UnityEngine;
namespace ValnoRex
{
	public enum DJIUDPServerErrorCode
	{
		NoError,
		StartError,
		RecvError
	}
	/// <summary>
	/// Receives the sender's address and port together with the raw datagram bytes.
	/// </summary>
	public delegate void DJIUDPServerRecvHandler(string clientIp, int clientPort, byte[] message);
}
