/*
 * Plays a random section of this object's timeline when the user clicks on it. Update raycasts
 * from the main camera on each left-button press and, if the hit collider belongs to this
 * GameObject, starts a coroutine for a randomly chosen clip. The coroutine seeks the
 * PlayableDirector to the clip start, plays it, then pauses. The isPlaying flag makes clicks that
 * land during playback do nothing.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;

namespace Module.Menu.View
{
    public class AutoDirector : MonoBehaviour
    {
        [Serializable]
        public struct clip
        {
            /// <summary>
            /// Times are in timeline seconds. They are widened to double when passed to
            /// PlayTimelineClip.
            /// </summary>
            public float start, end;
            public clip(float s, float e)
            {
                start = s;
                end = e;
            }
        }
        public clip[] mAnimClips;
        PlayableDirector mPlayableDirector;
        bool isPlaying;

        // Update is called once per frame
        void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (Camera.main == null)
                {
                    return;
                }
                RaycastHit hit;
                // The raycast's return value is ignored. When nothing is hit, hit keeps its
                // default value with a null collider, which the next check catches.
                Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition),out hit);
                if (hit.collider == null)
                {
                    return;
                }
                if(hit.collider.gameObject == gameObject)
                {
                    // The integer overload of Random.Range excludes its upper bound, so the index
                    // runs from 0 to Length-1. This requires at least one clip.
                    clip currentClip = mAnimClips[UnityEngine.Random.Range(0, mAnimClips.Length)];
                    StartCoroutine(PlayTimelineClip(currentClip.start, currentClip.end));
                }
            }
        }

        IEnumerator PlayTimelineClip(double start, double end)
        {
            // Clicks during playback start a coroutine that exits at once, so clips never overlap.
            if (isPlaying == true)
            {
                yield break;
            }
            isPlaying = true;
            if (mPlayableDirector == null)
            {
                // The director is looked up lazily on the first play and cached afterwards.
                mPlayableDirector = GetComponent<PlayableDirector>();
            }
            mPlayableDirector.time = start;
            mPlayableDirector.Play();
            // Playback runs 0.5 s past the clip end (or until the timeline stops or reaches its
            // end) before pausing, so the next clip's first frames can show.
            while (mPlayableDirector.time <= end+0.5f
                && mPlayableDirector.state == PlayState.Playing
                && mPlayableDirector.time < mPlayableDirector.duration)
            {
                yield return null;
            }
            // For example, clip (2, 4) plays until time passes 4.5 and then pauses. isPlaying is
            // cleared only after that point.
            mPlayableDirector.Pause();
            isPlaying = false;
        }
    }
}
