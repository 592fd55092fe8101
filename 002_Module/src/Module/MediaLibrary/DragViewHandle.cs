/*
 * Presents the MediaDataBase entity list as a horizontal pager of up to three pooled pages (left,
 * middle and right), parented to this transform and spaced one DeltaPos apart. Show picks the
 * index and spawns the pages, and the middle page's DragProxy sends pointer events back here.
 * Dragging moves the root; on release, a swipe wider than 160 pixels tweens the root by one page,
 * rotates the references, returns the far page to its pool and spawns the new neighbour when the
 * tween ends. Near-still releases toggle full-screen through an event, and disabling destroys the
 * spawned pages and restores the root position.
 */
using System;
using System.IO;
using COMMON;
using DG.Tweening;
using BRIREREL.Foundations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Module.MediaLibrary
{
    public class DragViewHandle : MonoBehaviour
    {
        [Tooltip("PhotoDetail PrefabSource")]
        public LoopScrollPrefabSource photoDetailPrefabSource;

        [Tooltip("VideoDetail PrefabSource")]
        public LoopScrollPrefabSource videoDetailPrefabSource;

        private Transform root;

        private int currentIndex = 0;

        private DragProxy dragProxy;
        /// <summary>
        /// One page step is the screen width plus a gap scaled from 160 at a 1920-wide screen. For
        /// example, 1920 + 160 = 2080, or at 1280 wide, 1280 + 106.7 = 1386.7.
        /// </summary>
        private Vector3 DeltaPos;

        private GameObject left;
        private GameObject middle;
        private GameObject right;
        /// <summary>
        /// Captured in Awake and restored in OnDisable, so the next Show starts from the unshifted
        /// position.
        /// </summary>
        private Vector3 rootPos;

        private float startDragPosX = 0;
        /// <summary>
        /// Recorded on press. Tween targets are computed from this value rather than the current
        /// position, so the root lands exactly one DeltaPos.x from where the drag began, whatever
        /// the drag distance.
        /// </summary>
        private float startTranPosX = 0;

        /// <summary>
        /// Passed to each newly loaded video page. It is toggled on tap and overwritten by
        /// Event_DetailFullScreen from any sender.
        /// </summary>
        private bool isFullScreen = false;

        private void Awake()
        {
            DeltaPos = new Vector3(Screen.width + 160f * Screen.width / 1920f, 0, 0);
            root = transform;
            rootPos = transform.position;
            Debuger.Log("log_ver1.0", "root pos:" + root.transform.position);
            EventMachine.Register(MediaLibraryEvent.Event_DetailFullScreen, OnDetailFullScreen);
        }

        private void OnDestroy()
        {
            EventMachine.Unregister(MediaLibraryEvent.Event_DetailFullScreen, OnDetailFullScreen);
        }


        /// <summary>
        /// Points the given page's DragProxy callbacks at this handle and keeps the proxy in
        /// dragProxy. The file check reads currentIndex, not obj, so callers must update
        /// currentIndex first; a video whose file is missing is only logged.
        /// </summary>
        void updateDragProxy(GameObject obj)
        {
            if (obj != null)
            {
                dragProxy = obj.GetComponentInChildren<DragProxy>();
                if (dragProxy != null)
                {
                    dragProxy.OnPointerDownAction = OnDragProxyPointDown;
                    dragProxy.OnDragAction = OnDragAction;
                    dragProxy.OnPointerUpAction = OnPointerUpAction;
                }
                
                if(!Singleton<MediaDataBase>.Instance.MediaEntities[currentIndex].isPic && !File.Exists(Singleton<MediaDataBase>.Instance.MediaEntities[currentIndex].filePathAndName))
                {
                    Debug.LogError("文件丢失或已损坏 file:" + Singleton<MediaDataBase>.Instance.MediaEntities[currentIndex].filePathAndName);
                }
            }
        }

        /// <summary>
        /// Children from index 2 on are treated as spawned pages. Destroy is deferred to the end of
        /// the frame, so childCount stays the same while the loop runs.
        /// </summary>
        private void OnDisable()
        {
            for (int i = 2; i < transform.childCount; i++)
            {
                //回收图片纹理，减少内存
                Image image = transform.GetChild(i).GetComponentInChildren<Image>();
                if (image != null && image.sprite != null && image.sprite.texture != null)
                {
                    Destroy(image.sprite.texture);
                }
                Destroy(transform.GetChild(i).gameObject); //回收对象
            }
            Resources.UnloadUnusedAssets();  //释放图片等资源，减少内存
            transform.position = rootPos;
        }


        /// <summary>
        /// index must be valid in MediaEntities. It sets the title to the entry's creation time and
        /// centres the middle page on screen.
        /// </summary>
        public void Show(MediaEntity entity, int index)
        {
            currentIndex = index;
            Singleton<MediaDataBase>.Instance.currentMedia = entity;
            string time = Singleton<MediaDataBase>.Instance.MediaEntities[currentIndex].fileCreateTime.ToString("yyyy/MM/dd HH:mm:ss");
            transform.parent.Find("TopBar/TittleText").GetComponent<Text>().text = time;
            UpdateCurrentView(currentIndex, new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
        }

        /// <summary>
        /// 刷新当前中间view
        /// </summary>
        /// <param name="cur">当前数据中间将显示index</param>
        private void UpdateCurrentView(int cur, Vector3 basePos)
        {
            Debuger.Log("log_ver1.0", "UpdateCurrentView: cur:" + cur);
            // Middle is spawned first because SpawnMediaEntity places neighbours relative to
            // middle's position.
            middle = SpawnMediaEntity(cur, 0, basePos);
            // Edges get no neighbour: with 5 entries and cur 4, only a left page is spawned.
            if (cur > 0)
            {
                left = SpawnMediaEntity(cur - 1, -1, basePos);
            }
            if (cur < Singleton<MediaDataBase>.Instance.MediaEntities.Count - 1)
            {
                right = SpawnMediaEntity(cur + 1, 1, basePos);
            }

            ///刷新代理位置
            updateDragProxy(middle);
        }

        /// <summary>
        /// Takes a pooled photo or video page according to the entry's isPic, stretches it to fill
        /// root and loads its content. It then places the page: posType 0 at basePos, positive one
        /// DeltaPos right of middle, negative one DeltaPos left. basePos is ignored for neighbours.
        /// </summary>
        private GameObject SpawnMediaEntity(int index, int posType, Vector3 basePos)
        {
            GameObject createObj;
            if (Singleton<MediaDataBase>.Instance.MediaEntities[index].isPic)
            {
                createObj = photoDetailPrefabSource.GetObject();
                createObj.transform.SetParent(root);
                createObj.transform.localScale = Vector3.one;
                createObj.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                createObj.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                createObj.transform.position = Vector3.zero;
                LoadPicEntityObj(Singleton<MediaDataBase>.Instance.MediaEntities[index], createObj);
            }
            else
            {
                createObj = videoDetailPrefabSource.GetObject();
                createObj.transform.SetParent(root);
                createObj.transform.localScale = Vector3.one;
                createObj.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                createObj.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                createObj.transform.position = Vector3.zero;
                createObj.GetComponent<VideoHandle>().LoadVideoFile(Singleton<MediaDataBase>.Instance.MediaEntities[index], isFullScreen);
            }

            createObj.name += index;
            if (posType == 0)
            {
                createObj.transform.position = basePos;
            }
            else if (posType > 0) //right
            {
                createObj.transform.position = middle.transform.position + DeltaPos;
            }
            else //left
            {
                createObj.transform.position = middle.transform.position - DeltaPos;
            }
            createObj.SetActive(true);
            return createObj;
        }


        /// <summary>
        /// DOKill(true) completes a running tween, so its OnComplete runs and spawns the pending
        /// neighbour before the new start positions are recorded.
        /// </summary>
        private void OnDragProxyPointDown(PointerEventData pointerEventData)
        {
            root.transform.DOKill(true);
            startDragPosX = pointerEventData.position.x;
            startTranPosX = root.transform.position.x;
        }

        private void OnDragAction(PointerEventData pointerEventData)
        {
            // Translating root moves all pages together by the pointer's horizontal movement since
            // the last event.
            root.Translate(pointerEventData.delta.x, 0, 0);
        }

        private void OnPointerUpAction(PointerEventData pointerEventData)
        {
            // Net horizontal movement since the press. A positive value means the finger moved
            // right, which brings in the previous entry.
            float dragDataSum = pointerEventData.position.x - startDragPosX;

            if (Mathf.Abs(dragDataSum) > 160)
            { //向右滑
                if (dragDataSum > 0)
                {
                    // At index 0 there is no previous entry, so the root snaps back.
                    if (currentIndex >= 1)
                    {
                        if (right != null)
                        {
                            // A child named Image marks a photo page, which decides the pool the
                            // page returns to.
                            if (right.transform.Find("Image") != null)
                            {
                                photoDetailPrefabSource.ReturnObject(right.transform);
                            }
                            else
                            {
                                videoDetailPrefabSource.ReturnObject(right.transform);
                            }
                        }
                        // Shifts the window right: the old middle becomes right, and left becomes
                        // the visible page.
                        right = middle;
                        middle = left;
                        currentIndex--;

                        // Only video pages carry VideoHandle; the page leaving the centre is
                        // reset.
                        var v_HandleRight = right.GetComponent<VideoHandle>();
                        if (v_HandleRight != null)
                        {
                            v_HandleRight.Reset();
                        }

                        // Duration scales with the distance still to cover. With DeltaPos.x at
                        // 2080 and a 520-pixel drag, 0.5 × (1 − 0.25) = 0.375 s.
                        float speedTime = 0.5f * (1 - dragDataSum / DeltaPos.x);

                        Singleton<MediaDataBase>.Instance.currentMedia = Singleton<MediaDataBase>.Instance.MediaEntities[currentIndex];
                        transform.parent.Find("TopBar/TittleText").GetComponent<Text>().text = Singleton<MediaDataBase>.Instance.MediaEntities[currentIndex].fileCreateTime.ToString("yyyy/MM/dd HH:mm:ss");
                        root.transform.DOMoveX(startTranPosX + DeltaPos.x, speedTime).OnComplete(() =>
                        {
                            Debuger.Log("log_ver1.0", "root pos:" + root.transform.position);
                            // Runs after the tween, using currentIndex at that moment. The new
                            // left page is placed one step left of middle.
                            if (currentIndex >= 1)
                            {
                                left = SpawnMediaEntity(currentIndex - 1, -1, middle.transform.position);
                            }
                            else
                            {
                                // Clearing left stops a later left swipe from returning the object
                                // that is now middle.
                                left = null;
                            }
                            updateDragProxy(middle);
                        });
                    }
                    else
                    { //复位
                        root.transform.DOMoveX(startTranPosX, 0.3f).OnComplete(() =>
                        {
                        });
                    }

                }
                else if (currentIndex <= Singleton<MediaDataBase>.Instance.MediaEntities.Count - 2)
                { //向左滑
                    if (left != null)
                    {
                        if (left.transform.Find("Image") != null)
                        {
                            photoDetailPrefabSource.ReturnObject(left.transform);
                        }
                        else
                        {
                            videoDetailPrefabSource.ReturnObject(left.transform);
                        }
                    }
                    left = middle;
                    middle = right;
                    currentIndex++;

                    var v_HandleLeft = left.GetComponent<VideoHandle>();
                    if (v_HandleLeft != null)
                    {
                        v_HandleLeft.Reset();
                    }

                    // dragDataSum is negative here, so −520 gives the same 0.375 s as a 520-pixel
                    // right swipe.
                    float speedTime = 0.5f * (1 + dragDataSum / DeltaPos.x);
                    Singleton<MediaDataBase>.Instance.currentMedia = Singleton<MediaDataBase>.Instance.MediaEntities[currentIndex];
                    transform.parent.Find("TopBar/TittleText").GetComponent<Text>().text = Singleton<MediaDataBase>.Instance.MediaEntities[currentIndex].fileCreateTime.ToString("yyyy/MM/dd HH:mm:ss");
                    root.transform.DOMoveX(startTranPosX - DeltaPos.x, speedTime).OnComplete(() =>
                    {
                        Debuger.Log("log_ver1.0", "root pos:" + root.transform.position);
                        if (currentIndex <= Singleton<MediaDataBase>.Instance.MediaEntities.Count - 2)
                        {
                            right = SpawnMediaEntity(currentIndex + 1, 1, middle.transform.position);
                        }
                        else
                        {
                            // Clearing right stops a later right swipe from returning the object
                            // that is now middle.
                            right = null;
                        }
                        updateDragProxy(middle);
                    });
                }
                else //复位
                {
                    root.transform.DOMoveX(startTranPosX, 0.3f).OnComplete(() =>
                    {

                    });
                }
            }
            else
            {
                root.transform.DOMoveX(startTranPosX, 0.3f).OnComplete(() =>
                {
                });
            }
            Debuger.Log("log_ver1.0", "DragViewHandle: OnPointUp:" + dragDataSum);
            // A release within 20 pixels of the press counts as a tap. It has already started the
            // snap-back tween above, and here it also toggles full-screen and broadcasts the new
            // state.
            if (Mathf.Abs(dragDataSum) <= 20)
            {
                isFullScreen = !isFullScreen;
                EventMachine.SendEvent(MediaLibraryEvent.Event_DetailFullScreen, isFullScreen);
            }

        }

        /// <summary>
        /// Every listener, including this one, takes args[0] as the new full-screen flag.
        /// </summary>
        private void OnDetailFullScreen(params object[] args)
        {
            isFullScreen = (bool)args[0];
        }

        /// <summary>
        /// Loads the local file when it exists. Otherwise it shows the thumbnail if one is present
        /// and requests the file through Event_LoadMedia, whose callback receives a success flag
        /// and a key.
        /// </summary>
        private void LoadPicEntityObj(MediaEntity entity, GameObject obj)
        {
            if (!entity.isPic)
            {
                Debug.LogError("DragViewHandle----->LoadPicEntityObj：加载的entity不是图片");
                return;
            }

            if (File.Exists(entity.filePathAndName))
            {
                obj.GetComponent<PhotoDetail>().LoadImageTexture(entity, false);
            }
            else
            {
                if (File.Exists(entity.thumbnailPathAndName))
                {
                    obj.GetComponent<PhotoDetail>().LoadImageTexture(entity, true);
                }

                Action<bool, string> onPullBack = (bool b, string key) =>
                {
                    // The page may have been destroyed before the reply arrives; a destroyed Unity
                    // object compares equal to null.
                    if (obj == null)
                    {
                        return;
                    }

                    if (b)
                    {
                        obj.GetComponent<PhotoDetail>().LoadImageTexture(entity, false);
                    }
                    else
                    {
                        // Failures are reported only when the key matches the file name of the
                        // media now shown, so failures for neighbour pages stay silent.
                        if (Singleton<MediaDataBase>.Instance.currentMedia != null && key.Equals(Singleton<MediaDataBase>.Instance.currentMedia.fileName))
                        {
                            Toast.MakeMessage(Languages.GetTextByKey("media_library_toast_pull_photo_failed"), ToastSheme.Error);
                        }
                    }
                };
                EventMachine.SendEvent(MediaLibraryEvent.Event_LoadMedia, entity, onPullBack);
            }
        }
    }
}
