/*
 * Plays a five-step horizontal UV flipbook. Start squeezes the mesh UVs to a quarter of the
 * texture width and sets the frame delay. PlayUvAnim, once a caller starts it as a coroutine,
 * shifts the offset one step, waits, then starts itself again.
 */
using UnityEngine;
using System.Collections;

public class UvPlayer_lightbream : MonoBehaviour {

    public float FPS = 1;
    private Mesh mesh;
    private Vector2[] uvs;
    private int col;
    private float secondToWait;

    private float fac;

    public void Start()
    {
        InitUVSize();
        // FPS 1 gives one step per second; FPS 4 gives 0.25 s.
        secondToWait = 1 / FPS;
    }

    public IEnumerator PlayUvAnim()
    {
        float u = fac * col;
        Vector2 offset = new Vector2(u, 0);
        renderer.material.SetTextureOffset("_MainTex", offset);

            // col runs 0,1,2,3,4 and back to 0. If the last vertex has u 1, fac is 0.25 and
            // offsets go from 0 to 1 in quarters.
            if (col < 4)
            {
                col++;
            }
            else
            {
                col = 0;
            }

        yield return new WaitForSeconds(secondToWait);

        StartCoroutine(PlayUvAnim());
    }

    private void InitUVSize()
    {
        mesh = gameObject.GetComponent<MeshFilter>().mesh;
        int col = 4;
        int row = 1;
        int vertexCount = mesh.uv.Length;

        uvs = mesh.uv;
        for (int i = 0; i < vertexCount; i++)
        {
            float x = uvs[i].x / (float)col;
            float y = uvs[i].y / (float)row;
            // fac ends as the squeezed u of the last vertex.
            fac = x;
            uvs[i] = new Vector2(x, y);
        }
        mesh.uv = uvs;
    }
}
