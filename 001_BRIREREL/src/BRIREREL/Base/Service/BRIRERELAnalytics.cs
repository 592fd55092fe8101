/*
 * Sends analytics events through a BRIRERELAnalyticsContext built from the app id and secret key,
 * and adds timed events on top of it. Start, Stop, StartUpload, StopUpload, SetLanguage and
 * SetCountryCode pass straight to the context. Event reports at once. EventBegin stores a start
 * time per event id in mEventDict, and EventEnd takes it out again and reports the same id with
 * the elapsed seconds added as an attribute. Every report is sent as
 * BRIRERELAnalyticsType.Statistics.
 */
using System.Collections.Generic;
using BRIREREL.Base.Service.Internal;
using UnityEngine;

namespace BRIREREL.Base.Service
{
    /// <summary>
    /// Analytics 库外层代理类
    /// 需要根据需求创建本类，然后调用 Start 函数初始化。本类使用 Unity 模块，所以本类对象不支持多线程。
    /// </summary>
    public class BRIRERELAnalytics
    {
        /// <summary>
        /// Attribute key that EventEnd fills with the duration; a caller attribute with the same
        /// key is overwritten.
        /// </summary>
        static class BRIRERELAnalyticsAttributeKey
        {
            public static string kDuration = "__duration__";
        }

        BRIRERELAnalyticsContext mAnalyticsContext;
        /// <summary>
        /// Start times from Unity's Time.fixedTime, keyed by event id; an entry lives from
        /// EventBegin until the matching EventEnd.
        /// </summary>
        Dictionary<string, float> mEventDict;

        public BRIRERELAnalytics(string appId, string secretKey)
        {
            mAnalyticsContext = new BRIRERELAnalyticsContext(appId, secretKey);
            mEventDict = new Dictionary<string, float>();
        }

        /// <summary>
        /// 初始化本模块
        /// </summary>
        public void Start()
        {
            mAnalyticsContext.Initialize();
        }

        /// <summary>
        /// 停止本模块功能
        /// </summary>
        public void Stop()
        {
            mAnalyticsContext.Uninitialize();
        }

        /// <summary>
        /// 启动数据点上报功能
        /// </summary>
        public void StartUpload()
        {
            mAnalyticsContext.StartUpload();
        }

        /// <summary>
        /// 停止数据点上报功能
        /// </summary>
        public void StopUpload()
        {
            mAnalyticsContext.StopUpload();
        }

        /// <summary>
        /// 设置语言环境
        /// </summary>
        /// <param name="language"></param>
        public void SetLanguage(string language)
        {
            mAnalyticsContext.SetLanguage(language);
        }

        /// <summary>
        /// 设置国家码
        /// </summary>
        /// <param name="countryCode"></param>
        public void SetCountryCode(string countryCode)
        {
            mAnalyticsContext.SetCountryCode(countryCode);
        }

        /// <summary>
        /// 使用该接口上报一条数据
        /// </summary>
        /// <param name="eventId">为标识事件的唯一性标识 id</param>
        /// <param name="attributes">根据需求自定义的额外属性集合</param>
        public void Event(string eventId, Dictionary<string, string> attributes = null)
        {
            // A null or empty id is dropped without any report.
            if (string.IsNullOrEmpty(eventId))
            {
                return;
            }
            mAnalyticsContext.AddAnalytics(eventId, attributes, BRIRERELAnalyticsType.Statistics);
        }

        /// <summary>
        /// 使用该接口开始一次事件上报，需要与接口 EventEnd 配套使用。
        /// !!! 确保 EventBegin 和 EventEnd 的传入的 eventId 一致！！！
        /// </summary>
        /// <param name="eventId">为标识事件的唯一性标识 id</param>
        public void EventBegin(string eventId)
        {
            if (string.IsNullOrEmpty(eventId))
            {
                return;
            }
            // Calling EventBegin again for an id that is still open overwrites its start time, so
            // the duration counts from the later call.
            mEventDict[eventId] = Time.fixedTime;
        }

        /// <summary>
        /// 使用该接口结束一次事件上报，会计算上报事件的时长，需要与接口 EventBegin 配套使用。
        /// </summary>
        /// <param name="eventId">为标识事件的唯一性标识 id</param>
        /// <param name="attributes">根据需求自定义的额外属性集合</param>
        public void EventEnd(string eventId, Dictionary<string, string> attributes = null)
        {
            if (string.IsNullOrEmpty(eventId))
            {
                return;
            }
            float startTime = 0;
            // Without an open EventBegin for this id nothing is reported, and the given attributes
            // are left untouched.
            if (mEventDict.ContainsKey(eventId))
            {
                float endTime = Time.fixedTime;
                startTime = mEventDict[eventId];
                // Removing the entry makes a second EventEnd for the same id a no-op until
                // EventBegin is called again.
                mEventDict.Remove(eventId);
                if (attributes == null)
                {
                    attributes = new Dictionary<string, string>();
                }
                // When the caller passes a dictionary, the duration is written into that same
                // dictionary, so it still holds this key afterwards; e.g. a begin at 2.5 and an
                // end at 6 store 3.5 as formatted by float.ToString().
                attributes[BRIRERELAnalyticsAttributeKey.kDuration] = (endTime - startTime).ToString();
                mAnalyticsContext.AddAnalytics(eventId, attributes, BRIRERELAnalyticsType.Statistics);
            }
        }
    }
}
