/*
 * Exercises settings by hand. It loads them from XML at start, then each frame reads
 * Control/Controller and uses that value as a suffix to pick per-controller keys. Digit keys log
 * values, keypad keys write fixed values, and keypad Enter saves the settings to XML.
 */
using UnityEngine;
using Base.TOOL;

public class SettingTest1 : MonoBehaviour {
    void Start() {
        COMMON.SettingManager.LoadSettingFormXML();
    }
    void Update() {
        // This is read every frame so the keys follow the current controller; a Controller value
        // of 2 selects "MoveFBSensitivity2".
        int value = COMMON.SettingManager.GetValue<int>("Control", "Controller");
        if(Input.GetKeyDown(KeyCode.Alpha1)) {
            IDataNode data =  COMMON.SettingManager.GetSettingData(new string[2] {"Control", "MoveFBSensitivity" + value});
            BRIREREL.Foundations.Debuger.Log("log_ver1.0", "Data : ["+data.GetKey() + "]\tValue : " + data.GetValue<int>());
        }
        if(Input.GetKeyDown(KeyCode.Alpha2)) {
            IDataNode data = COMMON.SettingManager.GetSettingData(new string[2] {"Control", "MoveLRSensitivity" + value});
            BRIREREL.Foundations.Debuger.Log("log_ver1.0","Data : ["+ data.GetKey() + "]\tValue : " + data.GetValue<int>());
        }
        if(Input.GetKeyDown(KeyCode.Alpha4)) {
            IDataNode data = COMMON.SettingManager.GetSettingData(new string[2] { "Control", "UnitTest"+value } );
            BRIREREL.Foundations.Debuger.Log("log_ver1.0", "Data : ["+ data.GetKey() + "]\tValue : " + data.GetValue<int>());
        }
        if(Input.GetKeyDown(KeyCode.Keypad1)) {
            // Writes 100 to the key for the current controller, with the same suffix rule as the
            // logging keys.
            COMMON.SettingManager.SetValue(100, new string[2] { "Control", "MoveFBSensitivity"+value });
        }
        if(Input.GetKeyDown(KeyCode.Keypad2)) {
            COMMON.SettingManager.SetValue(100, new string[2] { "Control", "MoveLRSensitivity"+value });
        }
        if(Input.GetKeyDown(KeyCode.Keypad4)) {
            COMMON.SettingManager.SetValue(20000, new string[2] { "Control", "UnitTest"+value });
        }
        // Saving happens only on this key.
        if(Input.GetKeyDown(KeyCode.KeypadEnter)) {
            COMMON.SettingManager.SaveSettingToXML();
        }
    }
}
