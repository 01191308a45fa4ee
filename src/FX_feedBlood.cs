/*
 * Flies a trail from startFromObj to endAtObj along a wobbling path, with a child object circling
 * it and particle bubbles following the same path. OnEnable captures the positions and timings.
 * Update advances the head by finalSpeed of the path per second, then, at the end, pushes it on
 * along the camera-to-target direction for one trail lifetime before deactivating the object,
 * whose OnDisable clears everything. Bubbles are emitted one by one from the start and moved along
 * the path each frame.
 */
using UnityEngine;

public class FX_feedBlood : MonoBehaviour
{
    public string __________________________ = "__Center flow settings__";
    public float flowSpeed = 1f;
    public int speedLevel;
    public float speedUpToke = 0.2f;
    public GameObject startFromObj;
    public GameObject endAtObj;
    public Vector3 flyPathOffset = Vector3.zero;
    public string ____________________________ = "__Spiral flow settings__";
    public float waveAmplify = 1f;
    public float waveFrequency = 2f;
    public GameObject spiralObj;
    public float spiralFrequency = 1f;
    public float spiralRadius = 1f;
    public string ___________________________ = "__Bubble settings__";
    public int numberOfBubble = 10;
    public float bubbleEmitRate = 1f;
    public string _____________________________ = "__Description__";
    public string __flowSpeed = "flow fly speed";
    public string __speedLevel = "finalSpeed=flowSpeed+speedLevel*speedUpToke";
    public string __speedUpToke = "finalSpeed=flowSpeed+speedLevel*speedUpToke";
    public string __startFromObj = "start from the position of this object";
    public string __endAtObj = "end at the position of this object";
    public string __flyPathOffset = "overall offset in XYZ direction";
    public string __waveAmplify = "amplify of sin curve";
    public string __waveFrequency = "frequency of sin curve";
    public string __spiralObj = "object which fly to the meter in spiral";
    public string __spiralFrequecy = "frequency of spiral";
    public string __spiralRadius = "radius of spiral away from the center";
    public string __numberOfBubble = "how many bubbles be emitted";
    public string __bubbleEmitRate = "how fast bubbbls be emitted";
    private float finalSpeed;
    private TrailRenderer waveTrail;
    private TrailRenderer spiralTrail;
    private Vector3 startPos, endPos, dis;
    private float currentPercent;
    private float endTime;
    private float delayTime;
    private float sinOffset;
    private Vector3 vectorOffset, moreOffset;
    private float linear;
    private ParticleEmitter emitter;
    private Particle[] bubbles;
    private float[] p, emitTime;
    private float[] bubbleOffset;
    private float enableTime;
    private bool isAwake;
    private Vector3 spiralObjPos = Vector3.zero;

    void Awake()
    {
        waveTrail = GetComponent<TrailRenderer>();
        spiralTrail = spiralObj.GetComponent<TrailRenderer>();
        emitter = GetComponent<ParticleEmitter>();
        // The configured trail time is the baseline that OnEnable divides by the speed.
        delayTime = waveTrail.time;
        p = new float[numberOfBubble];
        emitTime = new float[numberOfBubble];
        bubbles = new Particle[numberOfBubble];
        bubbleOffset = new float[numberOfBubble];
        isAwake = true;
    }

    void OnEnable()
    {
        // The OnEnable that directly follows Awake skips setup. Start or the first OnDisable
        // clears isAwake, so later enables run it.
        if (isAwake)
        {
            return;
        }

        currentPercent = 0;
        endTime = 0;
        // Example: flowSpeed 1, speedLevel 3 and speedUpToke 0.2 give 1.6. The flight then takes
        // 1/1.6 = 0.625 s, and a 0.8 s trail time becomes 0.5 s.
        finalSpeed = flowSpeed + speedLevel * speedUpToke;
        spiralTrail.time = delayTime / finalSpeed;
        waveTrail.time = spiralTrail.time;
        // Without a start object the previous startPos is kept, which is zero after OnDisable.
        if (startFromObj != null)
        {
            startPos = startFromObj.transform.position;
        }

        endPos = endAtObj.transform.position;
        transform.position = startPos;
        transform.LookAt(endPos);
        spiralObj.active = true;
        enableTime = Time.time;
        for (int i = 0; i < numberOfBubble; i++)
        {
            p[i] = 0.0f;
            // Bubbles start 1/(finalSpeed·bubbleEmitRate) apart, 0.625 s with the example above.
            // Each gets a random side offset between -spiralRadius and spiralRadius.
            emitTime[i] = ((float)i) / (finalSpeed * bubbleEmitRate);
            bubbleOffset[i] = 2f * (Random.value - 0.5f) * spiralRadius;
        }
    }

    void OnDisable()
    {
        if (isAwake)
        {
            isAwake = false;
            return;
        }

        startPos = Vector3.zero;
        endPos = Vector3.zero;
        transform.position = Vector3.zero;
        spiralObj.transform.localPosition = Vector3.zero;
        spiralObj.active = false;
        emitter.ClearParticles();
    }

    // Use this for initialization
    void Start()
    {
        if (isAwake)
        {
            isAwake = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The end position is read every frame, so the path follows a moving target.
        endPos = endAtObj.transform.position;
        if (currentPercent >= 1)
        {
            // The offset is not normalised, so the drift speed grows with the camera's distance
            // from the target.
            moreOffset = endPos - Camera.main.transform.position;
            endTime += Time.deltaTime;
            if (endTime > spiralTrail.time)
            {
                gameObject.active = false;
            }

            transform.position += Time.deltaTime * finalSpeed * moreOffset;
        }
        else
        {
            currentPercent += Time.deltaTime * finalSpeed;
            if (currentPercent >= 1)
            {
                currentPercent = 1;
                spiralObj.transform.localPosition = Vector3.zero;
            }

            dis = currentPercent * (endPos - startPos);
            // t(1 − t) is zero at both ends and 0.25 at the middle. So the sine wobble,
            // flyPathOffset and spiral radius all vanish at start and end and peak halfway.
            linear = currentPercent * (1f - currentPercent);
            sinOffset = Mathf.Sin(waveFrequency * dis.magnitude);
            sinOffset *= waveAmplify * linear;
            vectorOffset = new Vector3(sinOffset, 0, sinOffset);
            vectorOffset += flyPathOffset * linear;
            transform.position = startPos + dis + vectorOffset;
            transform.RotateAroundLocal(Vector3.up, spiralFrequency * Time.deltaTime);
            spiralObjPos.x = linear * spiralRadius;
            spiralObj.transform.localPosition = spiralObjPos;
        }

        setBubblesPosition();
    }

    void setBubblesPosition()
    {
        float currentTime = Time.time - enableTime;
        for (int i = 0; i < numberOfBubble; i++)
        {
            if (currentTime > emitTime[i])
            {
                // A progress of exactly 0 marks a bubble not yet emitted. It is created at the
                // start position, and the newest particle is stored in bubbles.
                if (p[i] == 0)
                {
                    emitter.Emit(startPos, Vector3.zero, getBuubleSize(i), emitter.minEnergy, Color.red, Random.value * 180, Random.value * 180);
                    bubbles[i] = emitter.particles[emitter.particleCount - 1];
                }
                else
                {
                    bubbles[i].position = getPosition(i);
                }

                p[i] += Time.deltaTime * finalSpeed ;
                // Finished bubbles stay at their last position, made fully transparent.
                if (p[i] >= 1)
                {
                    p[i] = 1;
                    Color c = Color.red;
                    c.a = 0f;
                    bubbles[i].color = c;
                }
            }
        }
        // Writing the array back replaces the emitter's particles with the tracked ones, which is
        // what applies the position and colour changes.
        emitter.particles = bubbles;
    }

    Vector3 getPosition(int i)
    {
        dis = p[i] * (endPos - startPos);
        linear = p[i] * (1f - p[i]);
        sinOffset = Mathf.Sin(waveFrequency * dis.magnitude);
        sinOffset *= waveAmplify * linear;
        vectorOffset = new Vector3(sinOffset, 0, sinOffset);
        Vector3 offsetBubble = new Vector3(bubbleOffset[i] * linear, 0, bubbleOffset[i] * linear);
        return startPos + dis + vectorOffset + flyPathOffset * linear + offsetBubble;
    }

    float getBuubleSize(int i)
    {
        // Sizes fall in equal steps from maxSize. With sizes 0.2 to 1.2 and ten bubbles the step
        // is 0.1, giving 1.2 down to 0.3.
        float diff = (emitter.maxSize - emitter.minSize) / numberOfBubble;
        return emitter.maxSize - i * diff;
    }

    void ReplayReset()
    {
        // Deactivating runs OnDisable, which clears positions and particles.
        gameObject.active = false;
    }
}
