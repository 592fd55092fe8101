/*
 * A day-group cell in a looping vertical scroll. Given an index, it binds a MediaDayList from
 * MediaDataBase, sizes its layout height by rows of six and spawns one pooled child per entry. It
 * then starts a coroutine that loads the children's textures one by one. When the cell is
 * returned, it stops the coroutine and returns its children. While enabled, it listens for delete
 * events, removing matching children and entries and resizing, or returning itself once empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using COMMON;
using BRIREREL.Foundations;
using UnityEngine;
using UnityEngine.UI;

namespace Module.MediaLibrary
{
    public class MediaColCell : MonoBehaviour
    {
        /// <summary>
        /// Seconds waited after each texture load in ILoadItemTex.
        /// </summary>
        private float LoadSpeed = 0.016f;

        /// <summary>
        /// 1 when loading forward and -1 when loading backward; onDeleteMediaUI reads it to shift
        /// CurrentLoadingMediaIndex.
        /// </summary>
        private int LoadingDir = 1;
        
        [Tooltip("Prefab Source")] public LoopScrollPrefabSource prefabSource;

        [NonSerialized] [HideInInspector] public LoopScrollDataSource dataSource = LoopScrollSendIndexSource.Instance;
        
        //--------左侧显示时间部分
        //ui element
        public LayoutElement element;
        public int Index;
        private Transform contentTran;
        public int CellNum;
        public int ColNum;

        public MediaDayList SelfMediaDayList;
        /// <summary>
        /// Maps each entry of the bound day list to its spawned child and is rebuilt on spawn and
        /// on return. Dictionary.Add throws if one entity appears twice in a day list.
        /// </summary>
        public Dictionary<MediaEntity, MediaSingleCell> ChildrenDict;
        
        /// <summary>
        /// The loading coroutine's position in the day list. It is a field so that deletions can
        /// move it while the coroutine is paused.
        /// </summary>
        private int CurrentLoadingMediaIndex = 0;

        private IEnumerator LoadItemCor;
        
        void Awake()
        {
            contentTran = transform.Find("Content");
        }

        private void OnEnable()
        {
            EventMachine.Register(MediaLibraryEvent.Event_DeleteMediaUI, onDeleteMediaUI);
        }

        private void OnDisable()
        {
            EventMachine.Unregister(MediaLibraryEvent.Event_DeleteMediaUI, onDeleteMediaUI);
        }
        
        /// <summary>
        /// Binds the cell to day list idx. An out-of-range idx only logs and returns, leaving the
        /// previous binding and children in place.
        /// </summary>
        private void ScrollCellIndex(int idx)
        {
            Index = idx;
            string cellName = "Cell " + idx;
            gameObject.name = cellName;
            if (idx < 0 ||idx >= Singleton<MediaDataBase>.Instance.MediaDayLists.Count)
            {
                Debug.LogError("MediaColCell-----> fatal error idx :" + idx + ", max idx:" +  Singleton<MediaDataBase>.Instance.MediaDayLists.Count);
                return;
            }

            SelfMediaDayList = Singleton<MediaDataBase>.Instance.MediaDayLists[idx];

            int row;
            int total = SelfMediaDayList.mediaList.Count;
            // Rows of six: 7 entries give Ceil(7/6) = 2 rows and a height of 310·2 + 12 + 102 =
            // 734.
            row = (int) Mathf.Ceil(total / 6f);
            element.preferredHeight = 310 * row + (row - 1) * 12 + 102;
            CellNum = total;
            // ColNum holds the row count.
            ColNum = row;
            
            transform.Find("TimeTittle").GetComponent<Text>().text = SelfMediaDayList.dayTime.ToString("yyyy-MM-dd");
            if (SelfMediaDayList.mediaList.Count > 0)
            {
                SpawChildContent(SelfMediaDayList);
            }
            else
            {
                // A day without media returns this cell to the pool instead of showing an empty
                // group.
                prefabSource.ReturnObject(GetComponent<RectTransform>());
            }
                
        }

        private void ScrollCellReturn()
        {
            // Stopped first so the coroutine cannot load textures into children that are being
            // returned.
            if (LoadItemCor != null)
            {
                StopCoroutine(LoadItemCor);
                LoadItemCor = null;
            }
            SelfMediaDayList = null;
            ChildrenDict = new Dictionary<MediaEntity, MediaSingleCell>();
     
            for (int i = 0; i < contentTran.childCount;)
            {
                Transform trans = contentTran.GetChild(i);
                prefabSource.ReturnObject(trans);
            }
            Resources.UnloadUnusedAssets();//释放图片等资源，减少内存
        }

        /// <summary>
        /// InstantiateItem stops any running loader on each call, so the new loader starts only
        /// after every child exists and the dictionary is filled.
        /// </summary>
        private void SpawChildContent(MediaDayList mediaDayList)
        {
            Resources.UnloadUnusedAssets();//释放图片等资源，减少内存
            ChildrenDict = new Dictionary<MediaEntity, MediaSingleCell>();
            for (int i = 0; i < mediaDayList.mediaList.Count; ++i)
            {
                RectTransform item = InstantiateItem(i);
                ChildrenDict.Add(mediaDayList.mediaList[i], item.GetComponent<MediaSingleCell>());
            }

            CurrentLoadingMediaIndex = 0;
            LoadItemCor = ILoadItemTex(mediaDayList);
            StartCoroutine(LoadItemCor);
        }

        private IEnumerator ILoadItemTex(MediaDayList mediaDayList)
        {
            // The grandparent scroll rect's vertical velocity picks the order: a non-negative
            // value loads from the first child, a negative one from the last.
            if (transform.parent.parent.GetComponent<LoopVerticalScrollRect>().velocity.y >= 0) //向下滑动
            {
                LoadingDir = 1;
                CurrentLoadingMediaIndex = 0;
                while (CurrentLoadingMediaIndex < mediaDayList.mediaList.Count)
                {
                    // Indexes beyond the current children are skipped without waiting.
                    if (CurrentLoadingMediaIndex >= 0 && CurrentLoadingMediaIndex < contentTran.childCount)
                    {
                        Transform trans = contentTran.GetChild(CurrentLoadingMediaIndex);
                        if (trans != null)
                        {
                            trans.GetComponent<MediaSingleCell>().LoadImageTexture();
                        }
                        // Waiting after each load spreads texture loading across frames.
                        yield return new WaitForSeconds(LoadSpeed);
                    }
                    CurrentLoadingMediaIndex++;
                }
            }
            else
            {
                LoadingDir = -1;
                CurrentLoadingMediaIndex = mediaDayList.mediaList.Count - 1;
                while (CurrentLoadingMediaIndex >= 0)
                {
                    if (CurrentLoadingMediaIndex >= 0 && CurrentLoadingMediaIndex < contentTran.childCount)
                    {
                        Transform trans = contentTran.GetChild(CurrentLoadingMediaIndex);
                        if (trans != null)
                        {
                            trans.GetComponent<MediaSingleCell>().LoadImageTexture();
                        }
                        yield return new WaitForSeconds(LoadSpeed);
                    }

                    CurrentLoadingMediaIndex--;
                }
            }
        }

        private RectTransform InstantiateItem(int itemIdx)
        {
            if (LoadItemCor != null)
            {
                StopCoroutine(LoadItemCor);
                LoadItemCor = null;
            }
            RectTransform rt = prefabSource.GetObject().GetComponent<RectTransform>();
            // Passing false for worldPositionStays keeps the prefab's local layout. The sibling
            // index keeps child i matching mediaList[i], which the loader relies on.
            rt.transform.SetParent(contentTran, false);
            rt.transform.SetSiblingIndex(itemIdx);
            rt.gameObject.SetActive(true);
            dataSource.ProvideData(rt, itemIdx);
            return rt;
        }


        /// <summary>
        /// args[0] is a list of deleted entities. Only those in both this day list and ChildrenDict
        /// are handled, and a cell with no bound day list ignores the event.
        /// </summary>
        private void onDeleteMediaUI(params object[] args)
        {
            if (SelfMediaDayList == null)
            {
                return;
            }

            bool HasMediaDelete = false;

            List<MediaEntity> DeleteEntities = (List<MediaEntity>)args[0];
            for (int i = 0; i < DeleteEntities.Count; ++i)
            {
                MediaEntity itemEntity = DeleteEntities[i];
                if (SelfMediaDayList.mediaList.Contains(itemEntity))
                {
                    if(ChildrenDict.ContainsKey(itemEntity))
                    {
                        prefabSource.ReturnObject(ChildrenDict[itemEntity].GetComponent<RectTransform>());
                        int index = SelfMediaDayList.mediaList.IndexOf(itemEntity);
                        // Keeps the forward loader on the same entry. Suppose it is paused after
                        // loading index 3 and index 1 is deleted: the index moves to 2, and the
                        // next ++ reaches 3, the entry that used to be at 4.
                        if (LoadingDir > 0)
                        {
                            if (CurrentLoadingMediaIndex >= index)
                            {
                                CurrentLoadingMediaIndex--;
                            }
                        }
                        else
                        {
                            if (CurrentLoadingMediaIndex <= index)
                            {
                                CurrentLoadingMediaIndex++;
                            }
                        }
                        SelfMediaDayList.mediaList.Remove(itemEntity);
                        // The entity is also removed from the global MediaEntities list that the
                        // detail view pages through.
                        Singleton<MediaDataBase>.Instance.MediaEntities.Remove(itemEntity);
                        ChildrenDict.Remove(itemEntity);
                        HasMediaDelete = true;
                    }
                }
            }

            if (HasMediaDelete)
            {
                if (SelfMediaDayList.mediaList.Count > 0)
                {
                    int row;
                    int total = SelfMediaDayList.mediaList.Count;
                    row = (int) Mathf.Ceil(total / 6f);
                    // Same height formula as in ScrollCellIndex. For example, 6 remaining entries
                    // give one row and 310 + 0 + 102 = 412.
                    element.preferredHeight = 310 * row + (row - 1) * 12 + 102;
                    CellNum = total;
                    ColNum = row;
                }
                else //当一个组没有任何媒体内容是，直接回收
                {
                    prefabSource.ReturnObject(GetComponent<RectTransform>());
                }
            }
        }
    }
}
