/*
 * Classifies the outcome of an HTTP request; None, at 0, means no error, and Unknown comes last.
 */
using COMMON;
using Base.AppService;
using BRIREREL.Base.Service;
using BRIREREL.Foundations;
using BRIREREL.Robot.Service;
using BRIRERELProtocol;
using UnityEngine;
using UnityEngine.Networking;
namespace ValnoRex
{
	public enum BRIRERELHttpError
	{
		None,
		NetworkError,
		HttpError,
		ServerError,
		RequestCanceled,
		Unknown
	}
}
