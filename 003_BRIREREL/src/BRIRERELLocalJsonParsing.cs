using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BRIREREL
{
    [Serializable]
    class BRIRERELConnectionData
    {
        /// <summary>
        /// 链接改变的Key
        /// </summary>
        public uint Key;

        /// <summary>
        /// 1表示链接成功，0表示链接断开
        /// </summary>
        public int Value;

        /// <summary>
        /// 返回错误码
        /// </summary>
        public int ErrorCode;

        /// <summary>
        /// 错误码描述
        /// </summary>
        public string ErrorDesc;
    }

    /// <summary>
    /// 以Json字符串形式表示的回调结果
    /// </summary>
    [Serializable]
    public class BRIRERELCallBackData
    {
        /// <summary>
        /// Code and Result are public fields, so serializers that read fields fill them directly.
        /// </summary>
        public uint Code;

        /// <summary>
        /// 回调的Json表示
        /// </summary>
        public string Result;
    }

    /// <summary>
    /// GLTexture的Json表示
    /// </summary>
    [Serializable]
    class DJIGLTextureData
    {
        /// <summary>
        /// GLTexture
        /// </summary>
        public Int64 Texture;

        /// <summary>
        /// 帧宽
        /// </summary>
        public int FrameWidth;

        /// <summary>
        /// 帧高
        /// </summary>
        public int FrameHeight;
    }

    /// <summary>
    /// Defaults make a missing field read as an unnamed, open, disconnected network.
    /// </summary>
    [Serializable]
    public class BRIRERELWiFiSSIDInfo
    {
        public string Name = string.Empty;
        public bool HasPassword = false;
        public bool Connected = false;
    }

    [Serializable]
    public class BRIRERELWifiSSIDListData
    {
        /// <summary>
        /// Stays null unless the deserialized data supplies a list.
        /// </summary>
        public List<BRIRERELWiFiSSIDInfo> list;
    }
}
