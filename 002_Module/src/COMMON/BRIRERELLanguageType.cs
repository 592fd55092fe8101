/*
 * Language codes zh to ru, numbered 0 to 8 in declaration order.
 */
using COMMON;
using Base.AppService;
using UnityEngine;
namespace COMMON
{
	public enum BRIRERELLanguageType
	{
		zh,
		en,
		ja,
		zhHant,
		de,
		es,
		ko,
		fr,
		ru
	}
}
