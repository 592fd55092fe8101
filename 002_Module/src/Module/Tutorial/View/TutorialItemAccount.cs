/*
 * Shows the signed-in account on a tutorial item. At Start it reads the profile name and avatar id
 * from the AccountManager singleton, loads a matching sprite from Resources, and writes both into
 * the children under customButton.
 */
#region

using BRIREREL;
using UI;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace Module.Tutorial.View
{
    public class TutorialItemAccount : MonoBehaviour
    {
        private void Awake()
        {
            #region

            #endregion
        }

        private void Start()
        {
            #region  获取信息


            var userName = BRIREREL.Foundations.Singleton<Base.AppService.AccountManager>.Instance.SkypixelProfileModel.name;

            var imageIndex = BRIREREL.Foundations.Singleton<Base.AppService.AccountManager>.Instance.GetCurrentUserAvatarId();

            // The sprite path is "UIs/head" plus the avatar id, so id 3 loads UIs/head3. If no
            // sprite is found, the image keeps its current sprite, but the name below is still
            // set.
            var sprite = Resources.Load<Sprite>("UIs/head" + imageIndex);
            if (sprite != null)
                transform.Find("customButton/Image").GetComponent<Image>().sprite = sprite;
            transform.Find("customButton/Text").GetComponent<Text>().text = userName;

            #endregion
        }

        private void Update()
        {

        }
    }
}
