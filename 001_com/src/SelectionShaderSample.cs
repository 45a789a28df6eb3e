/*
 * Each frame it finds a named scene object and its first material, then makes the material's
 * _SelectionIntensity pulse. On each left click it moves bodyPart to the next value and writes
 * that part's code into the material's _IdFloat. Update runs finding the object, finding the
 * material and then Loop in that order, and Loop does nothing until a material is present.
 */
using UnityEngine;

public class SelectionShaderSample : MonoBehaviour 
{

		public enum BodyPart
		{
				RED,
				GREEN,
				BLUE,
				YELLOW,
				CYAN,
				PINK,
				BLACK,
				WHITE,
				NONE
		}

    public GameObject theGameObject;
    public Material mat;
    public BodyPart bodyPart;

    public string goName = "TyRux_Rig:TyRux";
    private int id = 1;

    // Update is called once per frame
    void Update()
    {
        FindGameObject();

        FindMaterial();

        Loop();
    }

    void FindGameObject()
    {
        if (!theGameObject)
        {
            theGameObject = GameObject.Find(goName);
            mat = theGameObject.renderer.materials[0];
        }
    }

    void FindMaterial()
    {
        if (theGameObject && !mat)
        {
            Renderer renderer = theGameObject.renderer;

            if (renderer)
            {
                mat = theGameObject.renderer.materials[0];
            }
        }
    }

    void Loop()
    {
        if (mat)
        {
            UpdateMaterialValues();

            if (Input.GetMouseButtonDown(0))
            {
                ChangeId();
            }
        }
    }

    void UpdateMaterialValues()
    {
        if (mat)
        {
            // PingPong on Time.time * 2 with length 1 rises from 0 to 1 and falls back once per
            // second.
            float intensity = Mathf.PingPong(Time.time * 2, 1);
            mat.SetFloat("_SelectionIntensity", intensity);
        }
    }

    void ChangeId()
    {
        // Going past NONE (value 8) wraps back to RED, so clicks cycle through all nine values.
        bodyPart++;

        bodyPart = (int)bodyPart > 8 ? 0 : bodyPart;

        float f = GetBodyPartId();
        mat.SetFloat("_IdFloat", f);

    }

    /// <summary>
    /// Each colour's code is built only from the digits 0 and 1, for example YELLOW 110 and PINK
    /// 101; NONE and any value outside the enum give 10000.
    /// </summary>
    public float GetBodyPartId()
    {
        float selectBody = 10000f;

        switch (bodyPart)
        {
            case BodyPart.RED:
                selectBody = 100f;
                break;
            case BodyPart.GREEN:
                selectBody = 10f;
                break;
            case BodyPart.BLUE:
                selectBody = 1f;
                break;
            case BodyPart.YELLOW:
                selectBody = 110f;
                break;
            case BodyPart.CYAN:
                selectBody = 11f;
                break;
            case BodyPart.PINK:
                selectBody = 101f;
                break;
            case BodyPart.BLACK:
                selectBody = 0f;
                break;
            case BodyPart.WHITE:
                selectBody = 111f;
                break;
            case BodyPart.NONE:
                selectBody = 10000f;
                break;
            default:
                selectBody = 10000f;
                break;
        }

        return selectBody;
    }
}
