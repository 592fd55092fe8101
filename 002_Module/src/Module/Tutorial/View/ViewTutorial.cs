/*
 * Hosts tutorial panels, loading them on demand and closing the tutorial module once every opened
 * panel has been dismissed. A TutorialViewOpen event carries a StatisticType. The handler pushes
 * that type on viewStack and shows the prefab named "TutorialView" plus the type, reusing a hidden
 * child of the same name or spawning one at end of frame. Each CloseButtonClick pops one entry,
 * and when the stack is empty the module is closed through Event_UIView_Close. Any logic state
 * change also closes the module.
 */
#region

using System.Collections;
using System.Collections.Generic;
using COMMON;
using BRIREREL.Foundations;
using UI;
using UnityEngine;

#endregion

namespace Module.Tutorial.View
{
    public class ViewTutorial : UIView
    {
        #region

        /// <summary>
        /// Holds one entry per open request, and duplicates are kept. Opening the same type twice
        /// therefore needs two close clicks before the module closes.
        /// </summary>
        private Stack<StatisticType> viewStack = new Stack<StatisticType>();

        #endregion


        #region

        private void Awake()
        {
            #region

            EventMachine.Register(CommonEventID.Event_Logic_StateEnter, OnLogicStateChange);
            EventMachine.Register(TutorialEventID.TutorialViewOpen, OnTutorialViewType);
            EventMachine.Register(TutorialEventID.CloseButtonClick,OnCloseButtonClick);

            #endregion
        }

        private void OnDestroy()
        {
            #region

            EventMachine.Unregister(CommonEventID.Event_Logic_StateEnter, OnLogicStateChange);
            EventMachine.Unregister(TutorialEventID.TutorialViewOpen, OnTutorialViewType);
            EventMachine.Unregister(TutorialEventID.CloseButtonClick, OnCloseButtonClick);

            #endregion
        }

        #endregion


        #region

        private void OnLogicStateChange(params object[] args)
        {
            #region

            EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_Tutorial);

            #endregion
        }

        private void OnTutorialViewType(params object[] args)
        {
            #region

            var type = (StatisticType) args[0];
            BRIREREL.Foundations.Debuger.Log("log_ver1.0", new[] {"OnTutorialViewType" + type});

            viewStack.Push(type);
            // SingleMoveAndControl becomes "TutorialViewSingleMoveAndControlPC". Every other type
            // uses the plain enum name, for example "TutorialView" plus its name.
            var tutorialViewName = "TutorialView" + type.ToString();//enum转化为string
            if (type == StatisticType.SingleMoveAndControl)
            {
                tutorialViewName += "PC";
            }
            var perfab = Resources.Load<GameObject>(tutorialViewName);

            var obj = transform;

            // Spawned children are renamed to the prefab name, so this lookup finds a panel hidden
            // earlier rather than creating a second one.
            if(obj.Find(perfab.name) != null)
            {
                obj.Find(perfab.name).gameObject.SetActive(true);
            }
            else
            {
                // The coroutine is started on UIViewRoot rather than on this view.
                UIViewRoot.Instance.StartCoroutine(ISpawnGameObject(perfab, obj));
            }

            #endregion
        }

        private IEnumerator ISpawnGameObject(GameObject perfab, Transform objParent)
        {
            yield return new WaitForEndOfFrame();
            var GameObject = Instantiate(perfab, objParent);
            GameObject.transform.SetAsLastSibling();
            GameObject.transform.localScale = Vector3.one;
            // Removes the "(Clone)" suffix Unity adds to instances, so the Find(perfab.name) check
            // on the next open matches this child.
            GameObject.name = perfab.name;
        }

        private void OnCloseButtonClick(params object[] args)
        {
            // The guard keeps Pop from throwing on an empty stack. An extra close still reaches
            // the check below and sends the module close.
            if (viewStack.Count > 0)
            {
                viewStack.Pop();
            }
            if (viewStack.Count <= 0)
            {
                EventMachine.SendEvent(CommonEventID.Event_UIView_Close, ModuleType.MT_Tutorial);
            }
        }

        #endregion
    }
}
