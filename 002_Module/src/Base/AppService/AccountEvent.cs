/*
 * Account event ids for login, logout and profile query and update, numbered 0 to 3.
 */
using Base.Analytic;
using COMMON;
namespace Base.AppService
{
	internal enum AccountEvent
	{
		User_Login,
		User_Logout,
		User_QueryProfile,
		User_UpdateProfile
	}
}
