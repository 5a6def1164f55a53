/*
 * Swaps shaders on every Renderer under a target and can swap some back. Start records the current
 * shader of each material whose name is listed in materialNames, then applies the change if
 * replace is set. DoChange gives every material defShader when one is set, and gives listed
 * materials newShader. DoRev puts the recorded shaders back on listed materials. The is_replace
 * and is_rev flags make each call act once until the other one runs.
 */
using UnityEngine;


public class ShaderChanger : MonoBehaviour
{
    public bool isPrint;
    public string[] materialNames;
    public Shader defShader;
    public Shader newShader;
    public GameObject target;
    Shader[] shaders;
    public bool replace;
    bool is_replace;
    bool is_rev;
    public string desc;

    // Start is called before the first frame update
    void Start()
    {

        if (target == null)
        {
            target = this.gameObject;
        }

        if (materialNames != null && materialNames.Length > 0)
        {
            // shaders[i] holds the original shader for materialNames[i]; an entry stays null if no
            // material with that name is found.
            shaders = new Shader[materialNames.Length];

        }
        ListShaderRecursively(GetTarget().transform);

        if (replace)
        {
            DoChange();
        }

    }
    public void DoChange()
    {
        if (GetTarget() != null && !is_replace)
        {
            is_replace = true;
            is_rev = false;
            ChangeShaderRecursively(GetTarget().transform);
        }


    }

    public void DoRev()
    {
        if (GetTarget() != null && !is_rev)
        {
            is_rev = true;
            is_replace = false;
            Rev(GetTarget().transform);
        }


    }
    // Update is called once per frame
    public void Update()
    {
        // Calling DoChange every frame costs little after the first time, because is_replace stops
        // the walk until DoRev clears it.
        if(replace)
        {
            DoChange();
        }
    }

    void ListShaderRecursively(Transform t)
    {

        Renderer renderer = t.GetComponent<Renderer>();
        if (renderer != null)
        {
            // Renderer.materials gives this renderer its own material instances, so changes apply
            // to this object rather than the shared asset.
            Material[] materials = renderer.materials;
            foreach (Material mat in materials)
            {
                if (isPrint)
                {
                    UnityEngine.Debug.Log("this is zorvik shader name = " + mat.name);
                }
                for (int i = 0; i < materialNames.Length; i++)
                {
                    string materialName = materialNames[i];
                    if (mat.name == materialName)
                    {
                        // If several materials share a listed name, the last one visited wins.
                        shaders[i] = mat.shader;
                    }
                }
            }
        }

        foreach (Transform child in t)
        {
            ListShaderRecursively(child);
        }
    }
    void ChangeShaderRecursively(Transform t)
    {

        Renderer renderer = t.GetComponent<Renderer>();
        if (renderer != null)
        {
            Material[] materials = renderer.materials;
            foreach (Material mat in materials)
            {
                if (defShader != null)
                {
                 
                    // defShader goes on every material first, then listed names are overwritten
                    // with newShader, so listed materials end up with newShader.
                    mat.shader = defShader;
                    mat.SetFloat("_GlossIntensity", 0);
                    mat.SetFloat("_SelfShadowShadowTAtViewDirection", 1);

                }
                for (int i = 0; i < materialNames.Length; i++)
                {
                    string materialName = materialNames[i];
                    if (mat.name == materialName)
                    {
                        mat.shader = newShader;
                    }
                }
            }
        }

        foreach (Transform child in t)
        {
            ChangeShaderRecursively(child);
        }
    }
    void Rev(Transform t)
    {

        Renderer renderer = t.GetComponent<Renderer>();
        if (renderer != null)
        {
            Material[] materials = renderer.materials;
            foreach (Material mat in materials)
            {
                for (int i = 0; i < materialNames.Length; i++)
                {
                    string materialName = materialNames[i];
                    if (mat.name == materialName)
                    {
                        // Only listed materials are restored; materials that received only
                        // defShader keep it.
                        mat.shader = shaders[i];
                    }
                }

            }
        }

        foreach (Transform child in t)
        {
            Rev(child);
        }
    }

    GameObject GetTarget()
    {
        // A TargetProxy on target redirects every walk to the object it returns.
        if (target.GetComponent<TargetProxy>() != null)
        {
            return target.GetComponent<TargetProxy>().GetTarget();
        }
        return target;
    }
}
