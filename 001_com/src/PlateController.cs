/*
 * Stores the plate's rotation in the "GameplayPositions" profile section and turns it by drag
 * input. Start registers load, save and reset callbacks and loads the file. If loading does not
 * succeed, the section is reset to identity rotation. OnDestroy saves and then unregisters. Drag
 * deltas add up in m_Torsion; FixedUpdate applies them as world rotations and clears them while
 * dragging is on.
 */
using UnityEngine;
using System.IO;
using OptimizedSerialization;

public class PlateController : BelmeZa.UnityBehaviour 
{
	bool m_IsDragging;
	Vector2 m_Torsion = Vector2.zero;

	void Start()
	{
        BelmeZa.ProfileManager.InstanceQuick.Register("GameplayPositions", LoadPlayer, SavePlayer, ResetPlayer, 0, true, false);

        // Any result other than Okay resets the data, which calls ResetPlayer.
        if (BelmeZa.ProfileManager.InstanceQuick.LoadDataFromFile("GameplayPositions", true) != BelmeZa.ELoadResult.Okay)
        {
            BelmeZa.ProfileManager.InstanceQuick.ResetDataFile("GameplayPositions", true);
        }
    }
    protected override void OnDestroy()
    {
        // Saving happens while the section is still registered, before Unregister.
        BelmeZa.ProfileManager.InstanceQuick.SaveDataToFile("GameplayPositions", true);
        BelmeZa.ProfileManager.InstanceQuick.Unregister("GameplayPositions", true);

        base.OnDestroy();
    }

    void LoadPlayer(BinaryReader reader, int version)
    {
        // Only the rotation is saved, so the save layout is a single Quaternion.
        Quaternion _rotation = Quaternion.identity;

        OptzSerializer<Quaternion>.Read(reader, out _rotation);

        transform.rotation = _rotation;
    }

    void SavePlayer(BinaryWriter writer)
    {
        OptzSerializer<Quaternion>.Write(writer, transform.rotation);
    }
    
    void ResetPlayer()
    {
        transform.rotation = Quaternion.identity;
    }

    void FixedUpdate()
    {
        if (m_IsDragging)
        {
            // Vertical drag turns the plate around world right and horizontal drag around world
            // back. Example: x delta 5 with fixedDeltaTime 0.02 gives 5 × 0.02 × 10 = 1 degree.
            transform.Rotate(Vector3.right, m_Torsion.y * Time.fixedDeltaTime * 10, Space.World);
            transform.Rotate(Vector3.back, m_Torsion.x * Time.fixedDeltaTime * 10, Space.World);

            // Clearing the sum makes each drag delta apply only once.
            m_Torsion = Vector2.zero;
        }
    }

    void OnDrag(Vector2 aDelta)
    {
        // Deltas add up between physics steps.
        m_Torsion += aDelta;
    }

    void OnPress(bool aIsDown)
    {
        // Any press event turns rotation on; only OnSelect turns it off.
        m_IsDragging = true;
    }

    void OnSelect(bool aSelected)
    {
        m_IsDragging = false;
    }
}
