/*
 * Animates one floating score label in two phases. After ResetState, Update raises it from yFrom
 * to yTo over duration while scaling it through the scaleVectorArray keyframes. It then flies to
 * the main camera's "scoreUiPosition" child over flyDuration, shrinking and spinning, and finally
 * deactivates itself. Without that target the label deactivates straight after the rise.
 */
using System.Linq;
using UnityEngine;

public class ScoreNumber : MonoBehaviour
{
    public UILabel scoreLabel;
    public UISprite x2;
    public Vector3 defaultAngle = new Vector3(0, 0, 0);
    public float scaleFrom = 2;
    public float scaleTo = 5;
    public float duration = 4;
    public Vector3[] scaleVectorArray;
    public float[] scaleTimeArray;
    public int scaleArrayCounter;
    public float yFrom;
    public float yTo;
    public float flyDuration = 0.4f;
    public Vector3 flyRotation;
    public float flyRotationSpeed = 1.0f;

    private float timer = 0.0f;
    private float scaleTimer;
    private bool isFinished = true;
    private float scaleMulti = 1;
    private Vector3 startRotation = new Vector3();
    private Vector3 flyStartPos = Vector3.zero;
    private Vector3 flyStartScale = Vector3.one;
    private Transform flyEndPos;
    private bool isFlyToUI = true;

    /////////////////////////////////////////////////////////////////////////
    void Awake()
    {
        //Save euler angle for ui animation reset
        startRotation = this.transform.rotation.eulerAngles;
    }

    /////////////////////////////////////////////////////////////////////////
    void Start()
    {
    }

    void Update()
    {
        if (!isFinished)
        {
            timer += Time.deltaTime;
            scaleTimer += Time.deltaTime;

            // Segment k lerps from keyframe k to k+1 over scaleTimeArray[k] seconds, both scaled
            // by scaleMulti, so scaleVectorArray needs at least two entries and scaleTimeArray
            // needs one time per segment.
            this.transform.localScale = Vector3.Lerp(scaleVectorArray[scaleArrayCounter] * scaleMulti, scaleVectorArray[scaleArrayCounter + 1] * scaleMulti, scaleTimer / scaleTimeArray[scaleArrayCounter]);
            if (scaleTimer > scaleTimeArray[scaleArrayCounter])
            {
                // The counter stops at the last segment, where Lerp clamps t at 1 and the final
                // keyframe holds.
                if (scaleArrayCounter < scaleVectorArray.Length - 2)
                {
                    scaleArrayCounter++;
                    scaleTimer = 0.0f;
                }
            }

            Vector3 pos = this.transform.localPosition;
            pos.y = Mathf.Lerp(yFrom, yTo, timer / duration);
            this.transform.localPosition = pos;

            if (timer > duration)
            {
                isFinished = true;
                timer = 0.0f;
                isFlyToUI = true;
                // The start point and scale are captured once, so the flight interpolates from
                // fixed values.
                flyStartPos = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z);
                flyStartScale = new Vector3(this.transform.localScale.x, this.transform.localScale.y, this.transform.localScale.z);
            }
        }
        else if(isFlyToUI && flyEndPos!=null)
        {
            timer += Time.deltaTime;
            if(timer<=flyDuration)
            {
                Vector3 flyDir = flyEndPos.position - flyStartPos;
                Vector3 jump = Vector3.zero;
                float t = timer / Mathf.Max(0.001f,flyDuration);
                // Adds an arc on each axis that is zero at both ends and peaks at 0.25 world units
                // when t is 0.5.
                jump = Vector3.one * t * (1 - t);
                this.transform.position = flyStartPos +(flyDir * t) + jump;
                this.transform.localScale = flyStartScale*(1-t);
                
                this.transform.RotateAroundLocal(flyRotation, flyRotationSpeed);
            }
            else
            {
                isFlyToUI = false;
            }
        }
        else
        {
            this.gameObject.SetActiveRecursively(false);
        }
    }

    public void ResetState(int score,int extraScore)
    {
        if (extraScore > 0)
        {
            scoreLabel.text = "" + (score + extraScore);
        }
        else
        {
            scoreLabel.text = "" + score;
        }
        scaleArrayCounter = 0;
        scaleTimer = 0.0f;
        isFinished = false;
        isFlyToUI = false;
        timer = 0.0f;
        // The total score is divided by 50 and clamped: with the defaults, 150 gives 3, while 50
        // gives 2 and 400 gives 5.
        scaleMulti = Mathf.Clamp((score + extraScore)/50f,scaleFrom,scaleTo);
        this.transform.localScale = scaleVectorArray[0];
        // Restores the rotation saved in Awake, undoing the spin from the previous flight.
        this.transform.rotation=Quaternion.Euler(startRotation);
        this.animation.Stop();
        this.animation.wrapMode = WrapMode.Once;
        this.animation.Play();
        flyEndPos = Camera.mainCamera.transform.FindChild("scoreUiPosition");
    }

}
