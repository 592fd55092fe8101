/*
 * Keeps the media library's in-memory state in one shared singleton: a flat list of media entries,
 * the same kind of entries grouped by day, a list collected for multi-delete, the current item and
 * a multi-delete flag. Release replaces the three lists with new empty ones but leaves
 * currentMedia and isMulDeling as they were.
 */
using System;
using System.Collections.Generic;
using BRIREREL.Foundations;
using UnityEngine;

namespace Module.MediaLibrary
{
    public class MediaDataBase : Singleton<MediaDataBase>
    {
        public MediaDataBase() { }

        public List<MediaEntity> MediaEntities = new List<MediaEntity>();
        public List<MediaDayList> MediaDayLists = new List<MediaDayList>();
        public List<MediaEntity> MulDelMedias = new List<MediaEntity>();
        public MediaEntity currentMedia = null;
        public Boolean isMulDeling = false;

        void Start()
        {

        }

        void Update()
        {

        }
        public void Release()
        {
            MediaEntities = new List<MediaEntity>();
            MediaDayLists = new List<MediaDayList>();
            MulDelMedias = new List<MediaEntity>();
        }
    }

    public class MediaEntity
    {
        public MediaEntity() { }

        public Boolean isPic;
        public String filePathAndName;
        public String thumbnailPathAndName;
        public String fileName;
        public DateTime fileCreateTime;
        public int videoLength;
    }

    public class MediaDayList
    {
        /// <summary>
        /// The list is created here so callers can add entries to a fresh day group without a null
        /// check.
        /// </summary>
        public MediaDayList()
        {
            mediaList = new List<MediaEntity>();
        }

        public List<MediaEntity> mediaList;

        public DateTime dayTime;
    }
}
