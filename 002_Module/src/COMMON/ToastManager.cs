/*
 * Declares a skill type, toast events, toast schemes, icon types and prompt types.
 */
using BRIRERELProtocol;
using UnityEngine;
using UnityEngine.UI;
namespace COMMON
{
	/// <summary>
	/// Same name as Base.CONTROL.SkillType, but here SkillTypeNone is 0.
	/// </summary>
	public enum SkillType
	{
		SkillTypeNone,
		SkillTypeA,
		SkillTypeB,
		SkillTypeC,
		SkillTypeD
	}
	public enum ToastEvent
	{
		ClearResidentToast,
		HideResidentToast
	}
	/// <summary>
	/// Sucess is 0 here but 1 in ToastIconType, so the two enums don't convert by number.
	/// </summary>
	public enum ToastSheme
	{
		Sucess,
		Warning,
		Error,
		Normal
	}
	public enum ToastIconType
	{
		None,
		Sucess,
		Warning,
		Error
	}
	public enum PromptType
	{
		Normal,
		Select,
		MultiSelect
	}
}
