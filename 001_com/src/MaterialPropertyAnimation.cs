/*
 * Animates float properties of one material from curves, with time measured from the last Play.
 * MaterialPropertyAnimation keeps the play state and start time, and MaterialProperty turns
 * elapsed time into a value. The first Animate call on each property only checks that the material
 * has that property, so the value is set from the next call on. Stop applies time 0 to reset the
 * values.
 */
using UnityEngine;

public class MaterialPropertyAnimation : MonoBehaviour
{
	[Tooltip("If true, uses renderer.materials[materialId]. If false, you need to set materialToAnimate in code.")]
	public bool useThisRenderer;

	[Tooltip("If useThisRenderer==true, which material ID to use?")]
	public int materialId;

	public MaterialProperty[] materialProperties;

	public Material m_material;

	float m_startTime;

	bool m_play;


	public bool playOnEnable = true;

	public Material materialToAnimate
	{
		get {return m_material;}
		set {m_material = value;}
	}

	public bool IsPlaying
	{
		get {return m_play;}
	}


	/// <summary>
	/// When useThisRenderer is false this reassigns m_material to itself, keeping whatever was set
	/// through materialToAnimate.
	/// </summary>
	void AssignMaterial()
	{
		if(useThisRenderer)
			m_material = renderer.materials[materialId];
		else
			m_material = materialToAnimate;
	}


	void OnEnable()
	{
		AssignMaterial();
		if(playOnEnable)
		{
			// Stop before Play resets the values to time 0, then restarts the clock.
			Stop();
			Play();
		}
	}

	// Update is called once per frame
	void Update () 
	{
		if(m_material && m_play)
			foreach(MaterialProperty a in materialProperties)
				a.Animate(m_material, Time.time - m_startTime);
	}

	public void Play()
	{
		m_play = true;
		m_startTime = Time.time;
	}

	public void Stop()
	{
		m_play = false;
		foreach(MaterialProperty a in materialProperties)
			a.Animate(m_material, 0f);
	}

	/// <summary>
	/// Pause leaves m_startTime unchanged, so Unpause jumps ahead by the paused time rather than
	/// resuming where it stopped.
	/// </summary>
	public void Pause()
	{
		m_play = false;
	}

	public void Unpause()
	{
		m_play = true;
	}
}



[System.Serializable]
public class MaterialProperty
{
	public string name;

	public enum PropertyType { Float, Vector4_WIP, Color_WIP };
	public PropertyType propertyType;

	bool m_exists;

	public AnimationCurve animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

	public float animationLength = 1f;
	public bool loop = true;

	public bool useThisAnimation = true;

	/// <summary>
	/// Time is normalized by animationLength. With loop on, length 2 and time 5, the time wraps to
	/// 1 and the curve is read at 0.5.
	/// </summary>
	public void Animate(Material mat, float time)
	{
		if(!useThisAnimation)
			return;

		if(m_exists)
		{
			if(loop)
				time = time % animationLength;

			float a = animationCurve.Evaluate(time / animationLength);
			mat.SetFloat(name, a);
		}
		else
			CheckExists(mat);
	}

	/// <summary>
	/// The result is cached in m_exists; once it is true, it is never checked again, even if the
	/// material changes.
	/// </summary>
	void CheckExists(Material mat)
	{
		m_exists = false;
		if(mat && mat.HasProperty(name))
			m_exists = true;
	}
}
