/*
 * Typewriter-style text reveal for a singleton controller. OnDrowTextStart loads a string, and the
 * subclass calls DrowTextUpdate every frame. That method turns elapsed time into a visible
 * character count, keeps rich-text tags from showing half-typed, and pauses at each newly revealed
 * line break through a coroutine. It then reports progress through the abstract OnDrowTextUpdated
 * and OnDrowTextComplete. The progress fields are static, so every instance of the same T shares
 * one reveal in progress.
 */
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Solleren
{
    public abstract class BaseDrowTextBehaviour<T> : BaseControllerBehaviour<T>
        where T : BaseDrowTextBehaviour<T>
    {
        [Header("Default")]
        [SerializeField] protected UnityEngine.UI.Text DrowText;
        [SerializeField] protected bool IsLineBreakWait = true;
        [SerializeField, Range(0.01f, 1f)] protected float LineBreakWaitTime = 1f;
        [SerializeField, Range(0.001f, 0.3f)] 
        protected float IntervalForCharacterDisplay = 0.05f; // 1文字の表示にかける時間

        /// <summary>
        /// These statics are shared per closed type T, not per component.
        /// </summary>
        private static float m_TimeUntilDisplay = 0;          // 表示完了にかかる時間
        private static float m_TimeSpaned = 0;                // テキスト表示が始まってからの経過時間
        private static int m_LastUpdateCharacter = -1;        // 文字カウント（前回から増えたかチェックする）
        private static char[] m_CurrentTextCharArr = new char[0];
        private static string m_DrowTextString;
        private static int m_LineBreakWaitCount = 0;
        /// <summary>
        /// A pending WaitLineBreak resumes only if this counter still matches the value it
        /// captured.
        /// </summary>
        private static int m_LineBreakWaitId = 0;            // 改行待ちの世代（停止・初期化で古い待ちを無効にする）
        
        /// <summary>
        /// Elapsed time advances only while this is true; line-break pauses and stops clear it.
        /// </summary>
        protected static bool IsDrowTextUpdate { get; private set; }
        
        protected BaseDrowTextBehaviour() : base()
        {
        }
 
        /// <summary>
        /// Bumping the wait generation cancels any pending line-break pause from an earlier text.
        /// </summary>
        protected void InitDrowTextBase()
        {
            IsDrowTextUpdate = false;
            m_TimeUntilDisplay = 0;
            m_TimeSpaned = 0;
            DrowText.text = string.Empty;
            m_LineBreakWaitCount = 0;
            ++m_LineBreakWaitId;
        }
 
        /// <summary>
        /// Resumes from the current elapsed time; nothing is reset.
        /// </summary>
        protected void OnDrowTextReStart()
        {
            IsDrowTextUpdate = true;
        }

        protected void OnDrowTextStop()
        {
            IsDrowTextUpdate = false;
            ++m_LineBreakWaitId;
        }

        /// <summary>
        /// Skip: shows the whole string at once, including any tags, then stops and signals
        /// completion.
        /// </summary>
        protected void OnAllDrowText()
        {
            DrowText.text = m_DrowTextString;
            OnDrowTextStop();
            OnDrowTextComplete();
        }
 
        protected void OnDrowTextStart(string LText)
        {
            // init
            InitDrowTextBase();
 
            if (!IsDrowTextUpdate)
            {
                m_DrowTextString = LText;
                IsDrowTextUpdate = true;
                // Total reveal time is length × interval; for example, 40 characters at 0.05 s
                // take 2 s.
                m_TimeUntilDisplay = m_DrowTextString.Length * IntervalForCharacterDisplay;
                m_TimeSpaned = 0;
                m_LastUpdateCharacter = -1;
                m_CurrentTextCharArr = new char[m_DrowTextString.Length];

                for (int i = 0; i < m_DrowTextString.Length; ++i)
                {
                    m_CurrentTextCharArr[i] = m_DrowTextString[i];
                }
            }
        }

        protected abstract void OnDrowTextComplete();
        protected abstract void OnDrowTextUpdated();

        protected void DrowTextUpdate()
        {
            // テキスト送り中かどうか
            if (IsDrowTextUpdate)
            {
                m_TimeSpaned += Time.deltaTime; 
                // Elapsed time is mapped to a character count; for example, 0.5 s of 2 s gives
                // 0.25 × 40 = 10 characters.
                var lengthIndex =
                    (int) (Mathf.Clamp01(m_TimeSpaned / m_TimeUntilDisplay) * m_DrowTextString.Length);

                // The text is rebuilt only when the visible count changes; otherwise the frame
                // only checks for completion.
                if (lengthIndex != m_LastUpdateCharacter)
                {
                    StringBuilder textBuilder = new StringBuilder();
                    // 表示している文字列までStringBuilderでループ
                    if (m_CurrentTextCharArr.Length >= lengthIndex)
                        for (int i = 0; i < lengthIndex; ++i)
                            textBuilder.Append(m_CurrentTextCharArr[i]);

                    // <color>ごと表示しないようにする対策
                    var countOpenTag =
                        Regex.Matches($"{textBuilder}", "<", RegexOptions.IgnoreCase).Count;
                    // Tags are assumed to come in pairs like <color=x>…</color>, so the parity of
                    // '<' and its balance with '>' tell where the cut falls.
                    var countCloseTag =
                        Regex.Matches($"{textBuilder}", ">", RegexOptions.IgnoreCase).Count;
                    // No tags, or only whole pairs, means the text can be shown as is.
                    if (countOpenTag == 0 || (countOpenTag % 2 == 0 &&
                                              countOpenTag == countCloseTag))
                    {
                        DrowText.text = $"{textBuilder}";
                    }
                    else if (countOpenTag % 2 != 0 && countOpenTag != countCloseTag)
                    {
                        // Odd and unbalanced means the cut is inside an opening tag; for example,
                        // "ab<col" shows "ab".
                        DrowText.text =
                            $"{textBuilder}".Substring(0,
                                $"{textBuilder}".LastIndexOf("<"));
                        // Adds seven extra frames' worth of time so the hidden tag characters pass
                        // quickly.
                        m_TimeSpaned += Time.deltaTime * 7f;
                    }
                    else if (countOpenTag % 2 != 0 && countOpenTag == countCloseTag)
                    {
                        // The cut is inside a colored span; for example, "ab<color=red>cd" gains
                        // "</color>" so the color renders.
                        DrowText.text = $"{textBuilder}" + "</color>";
                    }
                    else if (countOpenTag % 2 == 0 && countOpenTag != countCloseTag)
                    {
                        // The cut is inside the closing tag; for example, "ab<color=red>cd</co"
                        // becomes "ab<color=red>cd</color>".
                        DrowText.text =
                            $"{textBuilder}".Substring(0,
                                $"{textBuilder}".LastIndexOf("<")) + "</color>";
                        m_TimeSpaned += Time.deltaTime * 7f;
                    }

                    // Recording the count keeps the next frames from rebuilding the same text.
                    m_LastUpdateCharacter = lengthIndex;

                    // Each newline in the visible text earns exactly one pause; OnDrowTextUpdated
                    // is skipped on the frame that starts a pause.
                    if (IsLineBreakWait &&
                        (m_LineBreakWaitCount < CountChar($"{textBuilder}", "\n")))
                    {
                        ++(m_LineBreakWaitCount);
                        //動き続けているコルーチンで良い。
                        GameManager.Instance.StartCoroutine(WaitLineBreak());
                    }
                    else
                    {
                        OnDrowTextUpdated();
                    }
                }
                else if (m_DrowTextString.Length == lengthIndex)
                {
                    IsDrowTextUpdate = false;
                    m_LineBreakWaitCount = 0;
                    OnDrowTextComplete();
                }
            }
        }
 
        private IEnumerator WaitLineBreak()
        {
            // Clearing the flag freezes elapsed time, so no characters advance during the pause. A
            // text stopped, skipped or started again meanwhile is not resumed.
            int lWaitId = m_LineBreakWaitId;
            IsDrowTextUpdate = false;
            yield return new WaitForSeconds(LineBreakWaitTime);
            // A stop, skip or restart bumps the id during the wait, so this resume is dropped.
            if (lWaitId == m_LineBreakWaitId)
                IsDrowTextUpdate = true;
        }
        
        private int CountChar(string textStr, string singleStr)
        {
            // The count comes from the length lost by removing matches; for example, "a\nb\n"
            // gives 4 − 2 = 2.
            return textStr.Length - textStr.Replace(singleStr, string.Empty).Length;
        }
    }   
}
