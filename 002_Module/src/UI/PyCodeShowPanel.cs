/*
 * Types out a title and a code listing one character at a time, after a "Running..." line, with a
 * repeating typing sound until the listing ends. StartShow resets the panel, drops lines starting
 * with '#', and starts two coroutines that share isCodeShowOver: IShowText sets it when done, and
 * IPlayAudioClip loops until then. Reset builds a fresh code Text from a hidden template and
 * points the ScrollRect at it, so each show starts from an unstretched layout.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Text;

namespace UI
{
    public class PyCodeShowPanel : MonoBehaviour
    {
        /// <summary>
        /// Rich-text pieces: the bracket colour around the title and a translucent block cursor.
        /// </summary>
        private readonly string RunningTemplate = "Running...";
        private readonly string tittleTemplate1 = "<color=\"#2FD2EBFF\">[</color> ";
        private readonly string tittleTemplate2 = " <color=\"#2FD2EBFF\">]</color>";
        private readonly string cursorTemplate = "<color=\"#31DDF788\">█</color>";

        private Text runningText;
        private Text tittleText;

        private Text codeTextSample;
        private Text codeText;

        private AudioClip codeShowAudioClip;
        private Vector3 AudioPlayPos;

        private char currentChar;
        private StringBuilder runningSB;
        private StringBuilder tittleSB;
        private StringBuilder contentSB;

        private bool isCodeShowOver = false;

        void Awake()
        {
            Init();
        }
        /// <summary>
        /// 初始化必要组件
        /// </summary>
        private void Init()
        {
            runningText = transform.Find("Panel/RunningText").GetComponent<Text>();
            tittleText = transform.Find("Panel/TittleText").GetComponent<Text>();
            codeTextSample = transform.Find("Panel/CodeMask/CodeText").GetComponent<Text>();
            codeTextSample.gameObject.SetActive(false);
            codeShowAudioClip = Resources.Load<AudioClip>("Audio/audio_CodeShow");
            // The clip plays at the UIViewRoot position, which is read only once here.
            AudioPlayPos = GameObject.Find("UIViewRoot").transform.position;
        }
        /// <summary>
        /// 启动逐字展示
        /// </summary>
        /// <param name="tittle">标题</param>
        /// <param name="content">正文</param>
        /// <param name="speedPerChar">逐字打印间隔,单位为秒</param>
        public void StartShow(string tittle, string content, float speedPerChar= 0.005f)
        {
            
            // Reset also stops any show that is still running before the new one starts.
            Reset();
            //避免调用者没有保证最后一个字符为空格
            //使得ContentSizeFitter不工作
            content += " ";

            //去除内容中的python注释行
            StringBuilder stringBuilder = new StringBuilder();
            // For example, "x = 1\n  # note\nprint(x) " keeps the first and third lines, each
            // ending in '\n'; indented comment lines are dropped too.
            string[] lineText = content.Split('\n');
            for(int i = 0; i < lineText.Length; i++)
            {
                if (!lineText[i].TrimStart().StartsWith("#"))
                {
                    stringBuilder.Append(lineText[i]+ "\n");
                }
            }
            Debug.LogWarning("PyCodeShowPanel:----->content: " + content);
            StartCoroutine(IShowText(tittle, stringBuilder.ToString(), speedPerChar));
            StartCoroutine(IPlayAudioClip());
        }

        /// <summary>
        /// Each yield return true waits one frame, so the pace is one visible character per frame.
        /// </summary>
        private IEnumerator IShowText(string tittle, string content, float speed)
        {
            //初始化逐字展示相关变量
            isCodeShowOver = false;
            runningSB = new StringBuilder();
            tittleSB = new StringBuilder();
            contentSB = new StringBuilder();

            //逐字展现Running
            for (int i = 0; i < RunningTemplate.Length; i++)
            {
                currentChar = RunningTemplate[i];
                runningSB.Append(currentChar);
                runningText.text = runningSB.ToString();
                yield return true;
            }
            //逐字展现Tittle
            for (int i = 0; i < tittle.Length; i++)
            {
                currentChar = tittle[i];
                tittleSB.Append(currentChar);
                //这里是为了让敲出来的空格，也有闪烁效果(跳过空格符)，因此额外加了个判断
                if (currentChar != ' ')
                {
                    tittleText.text = tittleTemplate1 + tittleSB + tittleTemplate2;
                    yield return true;
                }
            }
            //逐字展现Content
            for (int i = 0; i < content.Length - 1; i++)
            {

                currentChar = content[i];

                contentSB.Append(currentChar);


                // Spaces and newlines are appended without a frame pause. The cursor is shown only
                // at indices that are multiples of 5 (0, 5, 10...), which makes it flicker as the
                // text grows.
                if (currentChar != ' ' && currentChar != '\n')
                {
                    if (i % 5 == 0)
                    {
                        codeText.text = contentSB.ToString() + cursorTemplate;
                    }
                    else
                    {
                        codeText.text = contentSB.ToString();
                    }

                    //当文本超出一定高度时，需要开启contentFitter以使得内容能正可移动
                    if (shouldEnableContentSizeFitter())
                    {
                        codeText.GetComponent<ContentSizeFitter>().enabled = true;
                    }

                    yield return true;
                }
            }
            //内容逐字展示完毕后，文字要恢复原本的面貌
            codeText.text = contentSB.ToString();
            isCodeShowOver = true;
        }

        private IEnumerator IPlayAudioClip()
        {
            while (!isCodeShowOver)
            {
                // Plays one clip every 0.65 s; the flag is checked only between waits, so sound
                // can stop up to 0.65 s after typing ends.
                AudioSource.PlayClipAtPoint(codeShowAudioClip, AudioPlayPos);
                yield return new WaitForSeconds(0.650f);
            }
        }

        /// <summary>
        /// Returns true once: when the fitter is still off and the text's preferred height comes
        /// within 30 units of its parent's height, for example 370 or more in a parent 400 tall.
        /// </summary>
        private bool shouldEnableContentSizeFitter()
        {
            if (codeText.GetComponent<ContentSizeFitter>().enabled)
            {
                //说明已经开启了contentFitter不需要继续开启
                return false;
            }

            if (codeText.preferredHeight >= codeText.transform.parent.GetComponent<RectTransform>().rect.height - 30)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 重置内容
        /// </summary>
        public void Reset()
        {

            //防止被从未初始化就调用了
            if (runningText == null)
            {
                Init();
            }

            runningText.text = "";
            tittleText.text = "";
            //如果已经存在一个codeText
            if (codeText != null)
            {
                // Destroy takes effect at the end of the frame, so the old Text is still present
                // while the new copy is created.
                GameObject.Destroy(codeText.gameObject);
            }
            //每次打印都创建一个新的codeText，防止codeText已经被contentSizeFitter“污染”
            GameObject codeTextGo = GameObject.Instantiate(codeTextSample.gameObject, codeTextSample.transform.parent);
            codeTextGo.transform.localScale = Vector3.one;
            codeTextGo.SetActive(true);
            codeText = codeTextGo.GetComponent<Text>();
            codeText.text = "";
            //这样可以在最后移动滚动条的时候引用到这个新的codeText
            codeTextGo.transform.parent.GetComponent<ScrollRect>().content = codeTextGo.GetComponent<RectTransform>();

            //停止掉之前的展示过程
            isCodeShowOver = true;
            // Stops both IShowText and IPlayAudioClip from any earlier show.
            StopAllCoroutines();
        }
    }
}
