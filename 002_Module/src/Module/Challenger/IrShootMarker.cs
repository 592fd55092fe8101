/*
 * Tracks which on-screen vision marker the real reticle sits over, and turns a robot fire event
 * into a hit on that marker. Each Event_UIView_DrawRectFinish hands over the current list of
 * VisionRectMarker boxes. OnRectDrawn tests the reticle's anchored position against each box,
 * highlights a newly aimed marker through VDEvent_ShowImage and moves a red copy of the reticle
 * onto it. OnFire, when a marker is aimed, plays the hit sound, spawns a short-lived hit mark and
 * a fragment burst sized to the marker, then publishes IrShootMarkerEventID_ShotTarget with the
 * marker ID. The red copy exists only after Event_ReticleTypeChange has delivered the reticle
 * transform.
 */
using DG.Tweening;
using Michsky.MUIP;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.UI;
namespace Module.Challenger
{
    /// <summary>
    /// 红外射击真靶、可视化识别假靶
    /// </summary>
    public class IrShootMarker : MonoBehaviour
    {
        // State
        int shotMarkId;
        /// <summary>
        /// Both IDs use -1 for none. aimedMarkId is the marker the reticle is over now. shotMarkId
        /// is the marker just hit, which aiming and firing ignore until BrokenMark clears it.
        /// </summary>
        int aimedMarkId;
        // Real Stuff
        GameObject realReticle;
        /// <summary>
        /// Red copy of the real reticle, shown over an aimed marker. It is created once in
        /// UpdateReticle, and OnRectDrawn and OnFire need it to be non-null.
        /// </summary>
        GameObject reticleEffect;
        AudioClip markAimedAudio;
        AudioClip hitAudio;
        /// <summary>
        /// Replaced wholesale by each Event_UIView_DrawRectFinish; OnFire indexes into it with
        /// aimedMarkId.
        /// </summary>
        List<VisionRectMarker> rects = new List<VisionRectMarker>();

        void Awake()
        {
            markAimedAudio = Resources.Load<AudioClip>("Audios/sfx_solo_challenge_markAimed");
            hitAudio = Resources.Load<AudioClip>("Audios/sfx_solo_challenge_hit");
        }
        void OnEnable()
        {
            // Reset on every enable so that no marker carries over as aimed or blocked from an
            // earlier session.
            shotMarkId = -1;
            aimedMarkId = -1;
            COMMON.EventMachine.Register(COMMON.CommonEventID.Event_UIView_DrawRectFinish, OnRectDrawn);
            COMMON.EventMachine.Register(COMMON.CommonEventID.Event_RobotFire, OnFire);
            COMMON.EventMachine.Register(COMMON.CommonEventID.Event_ReticleTypeChange, UpdateReticle);
            // Writes the stored Display/ReticleType value back unchanged, so any effect comes from
            // SetValue itself rather than from a new value.
            COMMON.SettingManager.SetValue(COMMON.SettingManager.GetValue<int>("Display", "ReticleType"), "Display", "ReticleType");
        }
        void OnDisable()
        {
            COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_UIView_DrawRectFinish, OnRectDrawn);
            COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_RobotFire, OnFire);
            COMMON.EventMachine.Unregister(COMMON.CommonEventID.Event_ReticleTypeChange, UpdateReticle);
        }
        private void UpdateReticle(params object[] args)
        {
            var reticleType = (COMMON.ReticleType)args[0];
            // args[1] is the live reticle Transform, and its anchored position is what aiming is
            // tested against.
            var t = (Transform)args[1];
            // Set Real Reticle And Clone Virtual
            if (reticleEffect == null)
            {
                // Only the first event builds the copy. Once reticleEffect exists this block is
                // skipped, and realReticle keeps the first transform.
                realReticle = t.gameObject;
                reticleEffect = GameObject.Instantiate(realReticle, t.parent);
                // The parent setter keeps the world position, so the copy stays where the reticle
                // was but is now a child of this object and is toggled with it.
                reticleEffect.transform.parent = transform;
                reticleEffect.name = "ReticleEffect";
                reticleEffect.SetActive(false);
                reticleEffect.GetComponent<Image>().color = Color.red;
            }
        }
        private void OnRectDrawn(params object[] args)
        {
            rects = (List<VisionRectMarker>)args[0];
            // No boxes this frame, so any highlight is cleared and the red reticle hidden. The
            // hide event is sent even when aimedMarkId is already -1.
            if (rects.Count == 0)
            {
                COMMON.EventMachine.SendEvent(VisionDetectionEvent.VDEvent_ShowImage, aimedMarkId, false);
                aimedMarkId = -1;
                reticleEffect.SetActive(false);
                return;
            }
            for (int i = 0; i < rects.Count; i++)
            {
                // Only visible boxes are tested. The marker hit in the last half second is skipped
                // so it cannot be aimed again while breaking.
                if (rects[i].gameObject.activeSelf && rects[i].MarkerID != shotMarkId)
                {
                    // 判断瞄准状态
                    RectTransform rectTrans = rects[i].GetComponent<RectTransform>();
                    float x = rectTrans.anchoredPosition.x;
                    float y = rectTrans.anchoredPosition.y;
                    float w = rectTrans.sizeDelta.x;
                    float h = rectTrans.sizeDelta.y;
                    // anchoredPosition is treated as the box center. Example: x 100 and w 40 give
                    // xLeft 80 and xRight 120, so a reticle at x 90 is inside. The comparisons are
                    // strict, so a reticle exactly on an edge counts as outside.
                    float xLeft = x - w / 2;
                    float xRight = x + w / 2;
                    float yTop = y + h / 2;
                    float yBottom = y - h / 2;
                    Vector2 point = realReticle.GetComponent<RectTransform>().anchoredPosition;
                    if (point.x > xLeft && point.x < xRight && point.y < yTop && point.y > yBottom)
                    {
                        // The highlight swap and sound happen only when the aimed marker changes,
                        // not on every frame the reticle stays inside.
                        if (rects[i].MarkerID != aimedMarkId)
                        {
                            COMMON.EventMachine.SendEvent(VisionDetectionEvent.VDEvent_ShowImage, aimedMarkId, false);
                            COMMON.EventMachine.SendEvent(VisionDetectionEvent.VDEvent_ShowImage, rects[i].MarkerID, true);
                            GetComponent<AudioSource>().PlayOneShot(markAimedAudio);
                            aimedMarkId = rects[i].MarkerID;
                        }

                        // The red copy follows the reticle every frame while it is inside.
                        // Returning here means the first matching box in list order wins.
                        reticleEffect.GetComponent<RectTransform>().anchoredPosition = point;
                        reticleEffect.SetActive(true);
                        return;
                    }
                }
            }
            // 到这说明之前的靶无一瞄准了
            if (aimedMarkId != -1)
            {
                // Nothing matched, so the highlight is dropped only if one was set.
                COMMON.EventMachine.SendEvent(VisionDetectionEvent.VDEvent_ShowImage, aimedMarkId, false);
                aimedMarkId = -1;
                reticleEffect.SetActive(false);
            }
        }
        public void OnFire(params object[] args)
        {
            // Acts only when a marker is aimed and it is not the broken one. Shots at empty space,
            // or at the same marker within BrokenMark's half second, do nothing.
            if (aimedMarkId != -1 && aimedMarkId != shotMarkId)
            {
                // Hit Sound
                GetComponent<AudioSource>().PlayOneShot(hitAudio);
                // Reticle Effect
                reticleEffect.SetActive(false);
                // Show Hit Effect
                GameObject hitEffect = GameObject.Instantiate(realReticle.transform.parent.Find("hitMark").gameObject, transform);
                // The hitMark template is a sibling of the real reticle. Its clone is placed at
                // the reticle and destroyed after 0.5 s.
                hitEffect.GetComponent<RectTransform>().anchoredPosition = realReticle.GetComponent<RectTransform>().anchoredPosition;
                hitEffect.SetActive(true);
                GameObject.Destroy(hitEffect, 0.5f);
                // Explosion Effect Root
                GameObject explosionRoot = new GameObject("Explosion");
                explosionRoot.transform.SetParent(transform, false);
                RectTransform t = rects[aimedMarkId].transform.GetComponent<RectTransform>();
                float aimedWidth = t.sizeDelta.x;
                float aimedHeight = t.sizeDelta.y;
                // Scale is relative to a 200-unit marker. Example: 200 by 200 gives ratio 1 and 60
                // fragments, and 100 by 100 gives 0.5 and 30. An average side below 10/3 units
                // gives zero fragments.
                float ratio = (aimedWidth + aimedHeight) / 2 / 200;
                // Size of Explosion Around Size of the Marker
                int fragNum = (int)(ratio * 60);
                // Explode
                for (int i = 0; i < fragNum; i++)
                {
                    // Offsets range over ±1.1 half-sizes, so fragments start up to 10% beyond the
                    // marker edge.
                    Vector2 rndOffset = new Vector2(Random.Range(-1.1f, 1.1f), Random.Range(-1.1f, 1.1f));
                    GameObject fragment = GameObject.Instantiate(transform.Find("Frag").gameObject, explosionRoot.transform);
                    RectTransform trans = fragment.GetComponent<RectTransform>();
                    trans.anchoredPosition = t.anchoredPosition + new Vector2(rndOffset.x * 0.5f * aimedWidth, rndOffset.y * 0.5f * aimedHeight);
                    trans.sizeDelta = trans.sizeDelta * (ratio * Random.Range(0.5f, 1.5f));
                    fragment.SetActive(true);
                    // Each fragment flies out along its offset to ratio * offset * 300 from the
                    // marker center (300 units at ratio 1 and offset 1). Meanwhile it fades over
                    // 0.6–0.8 s and shrinks to zero over 0.9 s.
                    trans.DOAnchorPos((ratio * rndOffset) * 300 + t.anchoredPosition, Random.Range(0.8f, 1.0f), false).SetEase(Ease.OutCubic);
                    fragment.GetComponent<Image>().DOFade(0, Random.Range(0.6f, 0.8f)).SetEase(Ease.InQuad);
                    trans.DOSizeDelta(Vector2.zero, 0.9f, false).SetEase(Ease.InSine);
                }
                // One second covers the longest tween of 1.0 s, so all fragments are destroyed
                // with the root.
                GameObject.Destroy(explosionRoot, 1.0f);
                // shotMarkId is set before the event, so listeners and the next OnRectDrawn
                // already treat this marker as broken.
                shotMarkId = aimedMarkId;
                StartCoroutine(BrokenMark());
                COMMON.EventMachine.SendEvent(IrShootMarkerEvent.IrShootMarkerEventID_ShotTarget, aimedMarkId);
            }
        }

        private IEnumerator BrokenMark() // because it should not be able to shoot broken mark
        {
            // The ID is captured so that this older coroutine does not clear a newer shot made
            // during the wait.
            int tempShotMarkId = shotMarkId;
            float cd = 0;
            // Waits 0.5 s of scaled frame time, so the wait stretches when the time scale is
            // lowered.
            while (cd < 0.5f)
            {
                cd += Time.deltaTime;
                yield return null;
            }
            if (shotMarkId == tempShotMarkId)
            {
                shotMarkId = -1;
            }
        }
    }
}
