/*
 * Spins a ring of bats around this object. init puts a new batObject instance under each bat slot,
 * placed radius away on local X. Update turns the whole transform about its up axis; the speed
 * eases toward flySpeed while dashing and back toward stopSpeed otherwise. With flyUpDown set, the
 * slots bob on local Y.
 */
using UnityEngine;

public class batRangeAttack : MonoBehaviour {

    public GameObject batObject;
    public GameObject[] bat;
    

    public float batSize = 1;

    public float Radius
    {
        set
        {
            radius = value;
            // Setting Radius reruns init, which instantiates another batObject copy per slot.
            init();
        }
    }

    [SerializeField]
    protected float radius = 5;

    public float stopSpeed = 1, flySpeed = 1, speedUp = 1, speedDown = 1;
    public float maxHeight = 3;

    public bool dash;
    public bool flyUpDown;
    private GameObject[] pbat;

    private float currentSpeed;
    private float height;

    private Vector3[] pos;

	void Awake () {
        pbat = new GameObject[3];
        pos = new Vector3[3];

	    init();
    }
	
	void init () {

        for (int i = 0; i < bat.Length; i++)
        {
            pbat[i] = Instantiate(batObject) as GameObject;
            pbat[i].transform.parent = bat[i].transform;
            pos[i] = new Vector3(radius, 0, 0);
            bat[i].transform.localPosition = pos[i];

            pbat[i].transform.localPosition = Vector3.zero;
            pbat[i].transform.localRotation = Quaternion.identity;
            pbat[i].transform.localScale = Vector3.one * batSize;
        }
	}

    void OnEnable()
    {
        currentSpeed = stopSpeed;
      

    }

	// Update is called once per frame
    void Start()
    { }
	void Update () {
	    if (dash)
        {
            if (currentSpeed < flySpeed)
            {
                // With stopSpeed 1, flySpeed 3 and speedUp 2 the ramp takes one second. The Min
                // and Max clamps stop it overshooting either limit.
                currentSpeed += speedUp * Time.deltaTime;
                currentSpeed = Mathf.Min(flySpeed, currentSpeed);
            }
        }
	    else
        {
            if (currentSpeed > stopSpeed)
            { 
                currentSpeed -= speedDown * Time.deltaTime;

                currentSpeed = Mathf.Max(currentSpeed, stopSpeed);
            }
        }

        transform.RotateAroundLocal(Vector3.up , currentSpeed * Time.deltaTime);



        if (flyUpDown)
        {
           
            for (int i = 0; i < bat.Length; i++)
            {
                // The height does not depend on i, so all bats share it. Its amplitude is
                // currentSpeed times maxHeight, for example 3 at speed 1 and maxHeight 3.
                height = Mathf.Sin(100 * currentSpeed * Time.time) * currentSpeed * maxHeight;

                pos[i].y = height;
                bat[i].transform.localPosition = pos[i];
            }
        }

   

	}
}
