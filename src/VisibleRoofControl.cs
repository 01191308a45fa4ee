/*
 * Fades a set of roof renderers out while the player is inside any of its trigger volumes, and
 * back in once all of them are empty. Awake checks the shaders and layers, forces each listed
 * collider object onto the Ground layer as a trigger, and binds a VisibleRoofControl_Collider
 * helper to this control. The helpers call the EventOnTrigger methods, which pick a StepMode.
 * Update then moves a single alpha value over visableTime seconds, and SetStepMode switches the
 * materials to the transparent shader when leaving the opaque state and back to the opaque shader
 * when a fade-in ends.
 */
using UnityEngine;

[AddComponentMenu("Custom/VisibleRoofControl")]
public class VisibleRoofControl : MonoBehaviour
{
    public enum StepMode
    {
        None,
        Visible_Ing,
        Visible_End,
        Unvisible_Ing,
        Unvisible_End,
    }

    public Renderer[] roofRenderers;
    public Collider[] colliders;

    /// <summary>
    /// Seconds for a full fade; at 0.4 and 60 frames per second each frame moves alpha by about
    /// 0.042, so a fade takes about 24 frames.
    /// </summary>
    public float visableTime = 0.4f;

    public string shaderUnTransparentName = "Mobile/Diffuse";
    public string shaderTransparentName = "Transparent/Diffuse";
    
    private Shader shaderUnTransparent;
    private Shader shaderTransparent;

    private float[] originalAlphas;
    /// <summary>
    /// One alpha shared by every material, where 1 is fully shown and 0 is hidden.
    /// </summary>
    private float currentAlphaPercent = 1f;

    private StepMode currentMode;
    #region unity_event
    void Awake()
    {
        shaderUnTransparent = Shader.Find(shaderUnTransparentName);
        shaderTransparent = Shader.Find(shaderTransparentName);

        if (shaderUnTransparent == null || shaderTransparent == null)
        {
            Debug.LogError("VisibleRoofControl can't find shader");
        }

        // The roof's own layer is only reported, while the collider objects below are also
        // corrected.
        if (gameObject.layer != LayerMask.NameToLayer("Ground"))
        {
            Debug.LogError("VisibleRoofControl layer wrong");
        }

        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i] != null)
            {
                GameObject colliderGameObject = colliders[i].gameObject;
                if (colliderGameObject.layer != LayerMask.NameToLayer("Ground"))
                {
                    Debug.LogError("VisibleRoofControl_Collider layer wrong");
                    colliderGameObject.layer = LayerMask.NameToLayer("Ground");
                }

                if (colliderGameObject.collider == null)
                {
                    Debug.LogError("VisibleRoofControl_Collider has no collider");
                }
                else if (!colliderGameObject.collider.isTrigger)
                {
                    Debug.LogError("VisibleRoofControl_Collider isTrigger error");
                    colliderGameObject.collider.isTrigger = true;
                }


                // An existing helper is reused, so running this again does not stack components.
                VisibleRoofControl_Collider colliderControl = colliderGameObject.GetComponent<VisibleRoofControl_Collider>();
                if (colliderControl == null)
                {
                    colliderControl = colliderGameObject.AddComponent<VisibleRoofControl_Collider>();
                }
                colliderControl.InitParament(this);
            }
        }

        currentAlphaPercent = 1f;
        // currentMode starts at its default None, so this call only applies the opaque shader.
        SetStepMode(StepMode.None);
    }
    #endregion

    #region unity_event
    void Start()
    {
    }

    void Update()
    {
        if (currentMode == StepMode.Unvisible_Ing)
        {
            currentAlphaPercent = currentAlphaPercent - Time.deltaTime / visableTime;
            currentAlphaPercent = Mathf.Clamp(currentAlphaPercent, 0f, 1f);
            UpdateSetAlpha();

            // Clamp returns exactly 0 or 1 at the ends, so the Approximately checks end each fade.
            if (Mathf.Approximately(0f, currentAlphaPercent))
            {
                SetStepMode(StepMode.Unvisible_End);
            }
        }
        else if (currentMode == StepMode.Visible_Ing)
        {
            currentAlphaPercent = currentAlphaPercent + Time.deltaTime / visableTime;
            currentAlphaPercent = Mathf.Clamp(currentAlphaPercent, 0f, 1f);
            UpdateSetAlpha();

            if (Mathf.Approximately(1f, currentAlphaPercent))
            {
                SetStepMode(StepMode.Visible_End);
            }
        }
    }
    #endregion

    void ReplayReset()
    {
    }

    private void UpdateSetAlpha()
    {
        for (int i = 0; i < roofRenderers.Length; i++)
        {
            if (roofRenderers[i] != null)
            {
                // Renderer.materials gives this renderer's own material instances, so the fade
                // does not touch shared materials used elsewhere.
                Material[] materialGroup = roofRenderers[i].materials;

                if (materialGroup != null)
                {
                    foreach (Material mat in materialGroup)
                    {
                        Color color = mat.color;
                        color.a = currentAlphaPercent;
                        mat.color = color;
                    }

                    roofRenderers[i].materials = materialGroup;
                }
            }
        }
    }

    private void SetStepMode(StepMode toMode)
    {
        if (toMode == StepMode.None)
        {
            SetShader(shaderUnTransparent);
        }
        else if (toMode == StepMode.Visible_End)
        {
            // The opaque shader returns only from a fading or hidden state. For example, entering
            // moves None to Unvisible_Ing with the transparent shader, the fade-out ends in
            // Unvisible_End, leaving gives Visible_Ing, and only reaching Visible_End restores the
            // opaque shader.
            if (currentMode == StepMode.Unvisible_Ing || currentMode == StepMode.Visible_Ing || currentMode == StepMode.Unvisible_End)
            {
                SetShader(shaderUnTransparent);
            }
        }
        else if (toMode == StepMode.Unvisible_Ing || toMode == StepMode.Visible_Ing || toMode == StepMode.Unvisible_End)
        {
            // The transparent shader is applied only when leaving an opaque state, so a change of
            // fade direction midway keeps it, and the fade carries on from the current alpha.
            if (currentMode == StepMode.None || currentMode == StepMode.Visible_End)
            {
                SetShader(shaderTransparent);
            }
        }

        currentMode = toMode;
    }

    private void SetShader(Shader toShader)
    {
        for (int i = 0; i < roofRenderers.Length; i++)
        {
            if (roofRenderers[i] != null)
            {
                Material[] materialGroup = roofRenderers[i].materials;

                if (materialGroup != null)
                {
                    foreach (Material mat in materialGroup)
                    {
                        mat.shader = toShader;
                    }

                    roofRenderers[i].materials = materialGroup;
                }
            }
        }
    }

    #region for_collider_event
    public void EventOnTriggerEnter()
    {
        if (currentMode != StepMode.Unvisible_Ing && currentMode != StepMode.Unvisible_End)
        {
            SetStepMode(StepMode.Unvisible_Ing);
        }
    }

    /// <summary>
    /// Works the same as enter; once a fade-out is under way or done, the repeated calls on each
    /// physics step do nothing.
    /// </summary>
    public void EventOnTriggerStay()
    {
        if (currentMode != StepMode.Unvisible_Ing && currentMode != StepMode.Unvisible_End)
        {
            SetStepMode(StepMode.Unvisible_Ing);
        }
    }

    public void EventOnTriggerExit()
    {
        bool isPlayerLeave = true;

        // The helper that fired has already cleared its own flag, so the fade-in starts only when
        // no helper still has the player inside.
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i] != null)
            {
                GameObject colliderGameObject = colliders[i].gameObject;
                VisibleRoofControl_Collider colliderControl = colliderGameObject.GetComponent<VisibleRoofControl_Collider>();
                if (colliderControl != null && colliderControl.IsPlayerIn)
                {
                    isPlayerLeave = false;
                    break;
                }
            }
        }

        if (isPlayerLeave
            && currentMode != StepMode.Visible_Ing && currentMode != StepMode.Visible_End)
        {
            SetStepMode(StepMode.Visible_Ing);
        }
    }
    #endregion
}
