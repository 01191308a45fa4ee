/*
 * Runs a timed blood burst built from a big fountain, several small fountains, a big ground decal,
 * small decal particles, a blood cloud and drops. OnEnable lays the pieces out with random
 * placement and sizes and records the start time. Update measures time since then and switches
 * each piece on at its start time, widening the decal and raising small fountains. Reaching
 * overallTime deactivates the object. OnDisable then hides and clears the pieces and resets the
 * recordFountain used flags, so the next enable replays the burst.
 */
using UnityEngine;

public class bloodFountain : MonoBehaviour {

    public string globalSettings___________ = "global Settings";
    public float globalSize = 1;
    public float overallTime = 5;
    public float fadePoint = 0.3f;
    public float fadeDuration = 0.3f;

    public string bigFountainSettings______ = "big Fountain Settings";
    public GameObject bigFountain;
    public float bigFountainStartTime;
    public float bigFountainRadius = 0.45f;
    public float bigFountainHeight = 0.45f;

    public string smallFountainSettings____ = "small Fountain Settings";
    public GameObject[] smallFountains = new GameObject[3];
    public float[] smallFountainStartTime = new float[3];
    public float range = 1;
    public Vector2 distanceRange = new Vector2(0.5f, 1.5f);
    public float riseSpeed = 10;

    public Vector2 smallFountainRadiusRange = new Vector2(0.15f, 0.25f);
    public float smallFountainHeight = 0.5f;

    public string groundBloodSettings______ = "ground Blood Settings";
    public GameObject bigDecal;
    public GameObject smallDecals;
    public float bigDecalStartTime=0.5f;
    public Vector2 decalRadiusRange = new Vector2(1,1.5f);
    public float distanceToGround;
    public float expandSpeed = 2f;

    public string bloodCloudSettings______;
    public GameObject bloodCloud;
    public float bloodCloudStartTime;

    public string bloodDropSettings________ ;
    public GameObject[] bloodDropObjs;


    private Vector3 randPosition;

    private float enableTime;
    private float currentTime;

    private recordFountain bigRecored;
    private recordFountain[] smallRecords;
    private float[] maxDistance;

    private Vector3 bigDecalScale;

	// Use this for initialization
	void Awake () {
        // Both arrays take their length from smallFountains. smallFountainStartTime needs at least
        // as many entries, because Update indexes it in the same loop.
        smallRecords = new recordFountain[smallFountains.Length];
        maxDistance = new float[smallFountains.Length];

        bigRecored = bigFountain.GetComponent<recordFountain>();
        for (int i = 0; i < smallRecords.Length; i++)
        {
            smallRecords[i] = smallFountains[i].GetComponent<recordFountain>();
        }

	}

    void OnEnable()
    {


        transform.localScale = new Vector3(globalSize, globalSize, globalSize);


        bigFountain.transform.localScale = new Vector3(bigFountainRadius, bigFountainHeight, bigFountainRadius);
        UVAnim temp = bigFountain.GetComponent<UVAnim>();
        fadeOut tempfadeout = bigFountain.GetComponent<fadeOut>();
        // Fade timings are divided by the Y speed of the UVAnim on the same object. For example,
        // fadePoint 0.3 with ySpeed 2 gives 0.15.
        tempfadeout.fadeDuration = fadeDuration / temp.ySpeed;
        tempfadeout.fadePoint = fadePoint / temp.ySpeed;
        float randRadius;
        int index = 0;
        foreach (GameObject obj in smallFountains)
        {
            maxDistance[index] = Random.Range(distanceRange.x, distanceRange.y);

            temp = obj.GetComponent<UVAnim>();
            tempfadeout = obj.GetComponent<fadeOut>();

            tempfadeout.fadeDuration = fadeDuration / temp.ySpeed;
            tempfadeout.fadePoint = fadePoint / temp.ySpeed;

            // Each small fountain lands at a random X and Z within range of the centre, at height
            // distanceToGround.
            randPosition = new Vector3(2 * range * (Random.value - 0.5f), distanceToGround, 2 * range * (Random.value - 0.5f));

            randRadius = Random.Range(smallFountainRadiusRange.x , smallFountainRadiusRange.y);

            // A fountain's height scales with its random rise distance, so fountains that rise
            // farther are also taller.
            obj.transform.localScale = new Vector3(randRadius, smallFountainHeight * maxDistance[index], randRadius);

            obj.transform.localPosition = randPosition;


            index++;
        }

        bigDecalScale = new Vector3(decalRadiusRange.x, 1 , decalRadiusRange.x);
        bigDecal.transform.localScale = bigDecalScale;

        tempfadeout = bigDecal.GetComponent<fadeOut>();
        // With overallTime 5 and bigDecalStartTime 0.5 the decal has 4.5 s. It fades over 1.485 s
        // starting at 3.015 s, and the small decal particles live 4.5 s.
        tempfadeout.fadeDuration = (overallTime - bigDecalStartTime) * 0.33f;
        tempfadeout.fadePoint = (overallTime - bigDecalStartTime) * 0.67f;

        smallDecals.particleSystem.startLifetime = overallTime - bigDecalStartTime;

        enableTime = Time.time;

    }

    void OnDisable()
    {
        foreach (GameObject obj in smallFountains)
        {
            obj.SetActive(false);
        }
        foreach (recordFountain obj in smallRecords)
        {
            obj.used = false;
        }
        foreach (GameObject obj in bloodDropObjs)
        {
            obj.particleSystem.Clear();
        }
        bigDecal.SetActive(false);

        bloodCloud.particleSystem.Clear();
        bloodCloud.SetActive(false) ;
        smallDecals.particleSystem.Clear();
        smallDecals.SetActive(false) ;

        bigRecored.used = false;

        currentTime = 0;

    }
	// Update is called once per frame
    void Start()
    { }
	void Update () {
        currentTime = Time.time - enableTime;

        if (currentTime >= overallTime)
        {
            // Deactivating here triggers OnDisable, which resets the pieces for the next enable.
            gameObject.SetActive(false);
        }

        // Each piece is switched on again every frame while its start time has passed and its used
        // flag is false.
        if (currentTime >= bigFountainStartTime && !bigRecored.used)
        {
            bigFountain.SetActive(true);
        }

        if (currentTime >= bigDecalStartTime)
        {
            bigDecal.SetActive(true);
            // The decal widens from decalRadiusRange.x to decalRadiusRange.y at expandSpeed; 1 to
            // 1.5 at 2 per second takes 0.25 s.
            if (bigDecalScale.x < decalRadiusRange.y)
            {
                bigDecalScale.x += expandSpeed * Time.deltaTime;
                bigDecalScale.x = Mathf.Min(bigDecalScale.x, decalRadiusRange.y);
                bigDecalScale.z = bigDecalScale.x;
                bigDecal.transform.localScale = bigDecalScale;
            }
            smallDecals.SetActive(true);
            
        }

        if (currentTime >= bloodCloudStartTime)
        {
            bloodCloud.SetActive(true);
        }
        for (int i = 0; i < smallFountains.Length; i++)
        {
            if (currentTime >= smallFountainStartTime[i] && !smallRecords[i].used)
            {
                smallFountains[i].SetActive(true);

                Vector3 temp = smallFountains[i].transform.localPosition;
                // Small fountains rise at riseSpeed until their local y reaches their random
                // maxDistance, then stay there.
                if (temp.y < maxDistance[i])
                {
                    temp.y += Time.deltaTime * riseSpeed;

                    smallFountains[i].transform.localPosition = temp;
                }
            }
        }
	}
}
