/*
 * Test panel for user growth data. A dropdown picks the UserGrowthDataType; buttons update or
 * delete that data through BRIRERELUserGrowthManger, or store test mileage and driving-time values
 * in GlobeTestValue.
 */
using Module.Account;
using COMMON;
using UnityEngine;
using UnityEngine.UI;

namespace Module.InnerTools.View
{
    public class ViewMasterBoard : UITool
    {
        public override string GetName()
        {
            return "大师榜";
        }

        /// <summary>
        /// Holds enum value 0 until OnTypeChange first runs, since the field starts at its default.
        /// </summary>
        private UserGrowthDataType currentType;
        void Awake()
        {
        }

        public void OnTypeChange(int type)
        {
            // The dropdown index is cast directly, so the option order must match
            // UserGrowthDataType.
            currentType = (UserGrowthDataType)type;
        }

        public void OnUpdateData()
        {
            var num = transform.Find("Viewport/Content/UpdateData/InputField").GetComponent<InputField>().text;
            long data = 0;
            // Text that does not parse, such as "" or "12a", leaves data at 0, and that 0 is still
            // sent.
            long.TryParse(num, out data);

            var isCover = transform.Find("Viewport/Content/UpdateData/IsCoverToggle").GetComponent<Toggle>().isOn;

            BRIRERELUserGrowthManger.defaultManager().UpdateUserGrowthData(currentType, data, isCover,(entity) =>
            {
                // The toast reads the new value back from the manager's cache. The failure
                // callback is empty, so a failure shows nothing.
                Toast.MakeMessage("更新成功，数据变成" + BRIRERELUserGrowthManger.defaultManager().GetUserGrowthDataFromCache(currentType), ToastSheme.Sucess);
            },()=> { } );
        }

        public void OnDeleteData()
        {
            InfoShow.ShowSelectPrompt("确定删除数据?", () =>
            {
                // Runs only after the user confirms the prompt.
                BRIRERELUserGrowthManger.defaultManager().DeleteUserGrowthData((entity) =>
                {
                    Toast.MakeMessage("删除成功", ToastSheme.Sucess);
                }, () => { } );
            });
        }

        public void SetSettingPageTestMileage()
        {
            var num = transform.Find("Viewport/Content/TestMileage/InputField").GetComponent<InputField>().text;
            long data = 0;
            long.TryParse(num, out data);
            // Same parsing rule as above: invalid text stores 0, and the success toast shows
            // either way.
            GlobeTestValue.SettingPageTestMileage = data;

            Toast.MakeMessage("设置成功", ToastSheme.Sucess);
        }

        public void SetSettingPageTestDrivingTime()
        {
            var num = transform.Find("Viewport/Content/TestDrivingTime/InputField").GetComponent<InputField>().text;
            long data = 0;
            long.TryParse(num, out data);
            GlobeTestValue.SettingPageTestDrivingTime = data;
            Toast.MakeMessage("设置成功", ToastSheme.Sucess);
        }
        
    }
}
