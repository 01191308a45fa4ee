/*
 * Makes the character's outline pulse for the length of the invincibility item. Setting FxActive
 * to true swaps in an edge material and starts the ring effect. Update animates _Outline and turns
 * the effect off after showTimer seconds, and setting FxActive to false restores the saved
 * material.
 */
using UnityEngine;

public class FXEdgeEffect : MonoBehaviour
{
    public float showTimer = 5.0f;
    public float speed = 5.0f;
    public float minRange = 0.01f;
    public float maxRange = 0.1f;
    private float _Outline;

    private float timer;
    private bool instantDone = false;

    private Material oldMatrial;
    public Material edgeMaterial;
	public Material edgeVipMaterial;
    public FxInstanceLoader bottomRingFx;

    private bool isUseingEdgeMaterial;

    void Awake()
    {
        isUseingEdgeMaterial = false;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (instantDone)
        {
            timer += Time.deltaTime;
            // |sin| repeats every π/speed seconds, about 0.63 s at speed 5, sweeping the outline
            // from minRange up to maxRange and back.
            _Outline = Mathf.Abs(Mathf.Sin(timer * speed)) * (maxRange - minRange) + minRange;
            GetComponent<SkinnedMeshRenderer>().material.SetFloat("_Outline", _Outline);
            if (timer >= showTimer)
            {
                FxActive = false;
            }
        }
    }

    public bool FxActive
    {
        set
        {
            instantDone = value;
            if (instantDone)
            {
                timer = 0;
                showTimer = SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemValue(ConsumeItemType.Invincibility);
                // The original material is saved only when the edge material is not already in
                // use, so enabling twice cannot lose it.
                if (!isUseingEdgeMaterial)
                {
                    oldMatrial = GetComponent<SkinnedMeshRenderer>().material;
                }
                _Outline = minRange;
                // The VIP edge material is used for the QiPao model style.
                GetComponent<SkinnedMeshRenderer>().material = (int)DataDictionary.Instance.CurFangModelStyle == (int)FangModelStyleType.QiPao ? this.edgeVipMaterial : this.edgeMaterial;
                isUseingEdgeMaterial = true;
                bottomRingFx.FxActive = true;
            }
            else
            {
                if (oldMatrial != null)
                {
                    GetComponent<SkinnedMeshRenderer>().material = oldMatrial;
                    isUseingEdgeMaterial = false;
                }
                oldMatrial = null;
                bottomRingFx.FxActive = false;
            }
        }
    }
}
