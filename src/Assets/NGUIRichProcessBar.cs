/*
 * Shows a progress bar by scaling the x of the Processor transform to a fraction of MaxValue, with
 * a current/max label, a title and a finished mark. SetProgress writes the bar. GetCurrentProgress
 * reads progress back from the scale, and IsCompleted reads it from the mark's active flag, so the
 * bar's objects are the only store of progress.
 */
using UnityEngine;

namespace Assets
{
    public class NGUIRichProcessBar : MonoBehaviour
    {
        public GameObject FinishedMark;

        /// <summary>
        /// x scale of a full bar, and also the divisor in GetCurrentProgress, so zero makes that
        /// result NaN or infinite.
        /// </summary>
        public int MaxValue;

        public Transform Processor;

        public UILabel ProcessorText;

        public UILabel Title;

        /// <summary>
        /// Stops at the first missing reference and logs it; the component stays enabled.
        /// </summary>
        private void Start ()
        {
            if ( Title == null )
            {
                Debug.LogError ( "Title Missing!" );

                return;
            }

            if ( Processor == null )
            {
                Debug.LogError ( "Processor Missing!" );

                return;
            }

            if ( ProcessorText == null )
            {
                Debug.LogError ( "Processor Missing!" );

                return;
            }

            if ( FinishedMark == null )
            {
                Debug.LogError ( "Processor Missing!" );

                return;
            }
        }

        /// <summary>
        /// 将数据和 NGUI 处理
        /// </summary>
        public void Init ()
        {
            Title.text = string.Empty;
            Processor.localScale = new Vector3 ( 0, Processor.localScale.y, Processor.localScale.z );
            ProcessorText.text = "0/0";
            FinishedMark.SetActive ( false );
        }

        /// <summary>
        /// 更新进度
        /// </summary>
        public void SetProgress ( int currentValue, int maxValue, string title )
        {
            Debug.Log ( "SetProgress:" + currentValue + "_" + maxValue + "_" + title );

            Title.text = title;

            // Any value at or above maxValue counts as complete: the bar is drawn full and the
            // label shows maxValue/maxValue, so 12 of 10 shows 10/10. A maxValue of 0 with a
            // currentValue of 0 or more also lands here, which keeps the division below from
            // running with a zero divisor.
            if ( currentValue >= maxValue )
            {
                Processor.localScale = new Vector3 ( MaxValue, Processor.localScale.y, Processor.localScale.z );
                ProcessorText.text = maxValue + "/" + maxValue;

                FinishedMark.SetActive ( true );
            }
            else
            {
                // The integer product is cast to float before the division. Example: MaxValue 200
                // and 3 of 8 gives 600/8 = 75.
                Processor.localScale = new Vector3 ( ( ( float )( MaxValue * currentValue ) / maxValue ), Processor.localScale.y, Processor.localScale.z );
                ProcessorText.text = currentValue + "/" + maxValue;

                FinishedMark.SetActive ( false );
            }
        }

        /// <summary>
        /// 回传当前完成度
        /// </summary>
        /// <returns></returns>
        public float GetCurrentProgress ()
        {
            // Gives 0 to 1 for scales that SetProgress wrote; for example, a scale of 75 over 200
            // gives 0.375.
            return ( Processor.localScale.x / MaxValue );
        }

        /// <summary>
        /// 回传目前是否已经完成 achievement
        /// </summary>
        /// <returns></returns>
        public bool IsCompleted ()
        {
            // Completion comes from the finished mark alone, so it reflects the last SetProgress
            // or Init call.
            if ( FinishedMark.activeSelf )
            {
                return true;
            }

            return false;

        }
    }
}
