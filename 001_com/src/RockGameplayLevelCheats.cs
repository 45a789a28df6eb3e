/*
 * Registers runtime cheat entries that spawn and remove rocks and tune rock physics, gravity, room
 * size and the two creature objects. Registration waits until ManagerLauncher reports its managers
 * are ready, either at once in Start or through its OnManagersLaunched event. Each AddCheat result
 * is kept in m_Cheats so OnDestroy can unregister it. The callback methods write straight to the
 * assigned materials, to Physics.gravity, or to transforms and components, using whatever value
 * the cheat UI passes in.
 */
using System.Collections.Generic;
using UnityEngine;
using BelmeZa;

public class RockGameplayLevelCheats : MonoBehaviour
{
    #region Constants
    /// <summary>
    /// Converts between the room's local scale and the size shown in the cheat menu: a scale of 1.5
    /// is shown as 150.
    /// </summary>
    private const float DEFAULT_ROOM_SIZE = 100.0f;
    #endregion

    #region Members
    // ROCK & ROOM
    public GameObject   m_RoomRoot;
    /// <summary>
    /// Shared PhysicMaterial references; changing them affects every collider using the same
    /// material reference, not just one rock.
    /// </summary>
    public PhysicMaterial m_RockPhysicMat;
    public PhysicMaterial m_RoomPhysicMat;

    public GameObject   m_Tyrux;
    public GameObject   m_Skya;

    /// <summary>
    /// Pool used by the spawn and remove-all cheats; the rock name fields are the names passed to
    /// its Spawn.
    /// </summary>
    public ObjectSpawner m_CheatSpawner;
    public string       m_RockAName;
    public string       m_RockBName;
    public string       m_RockCName;

    /// <summary>
    /// Holds every registered cheat so each one can be removed in OnDestroy.
    /// </summary>
    private List< AbstractCheat > m_Cheats;
    #endregion Members

    #region Monobehaviour methods
    void Start()
    {
        // Created before registration, because the registration callback may run inside this Start
        // call.
        m_Cheats = new List< AbstractCheat >();

        // If the managers are already up, registration happens now; otherwise it is deferred to
        // the launch event.
        if ( ManagerLauncher.Instance.IsInit )
        {
            ManagerLauncher_OnManagersLaunched();
        }
        else
        {
            ManagerLauncher.OnManagersLaunched += ManagerLauncher_OnManagersLaunched;
        }
    }

    protected void OnDestroy()
    {
        // Unregisters only if CheatModule still exists; the null check covers destruction before
        // Start has created the list.
        if ( CheatModule.IsInstantiated && m_Cheats != null )
        {
            for ( int i = 0; i < m_Cheats.Count; ++i )
            {
                CheatModule.Instance.RemoveCheat( m_Cheats[ i ] );
            }
        }
    }
    #endregion Monobehaviour methods
    
    #region Cheats Methods

    void ManagerLauncher_OnManagersLaunched()
    {
        // The last argument is handed back to OnRockSpawn as its object parameter, so each entry
        // spawns the rock named in its own field.
        m_Cheats.Add( CheatModule.Instance.AddCheat( ECheatSection.RockSpawn, CheatCallbackObject.Create( "Spawn Rock A (scale x2)", OnRockSpawn, m_RockAName ) ) );
        m_Cheats.Add( CheatModule.Instance.AddCheat( ECheatSection.RockSpawn, CheatCallbackObject.Create( "Spawn Rock A (scale x2)", OnRockSpawn, m_RockBName ) ) );
        m_Cheats.Add( CheatModule.Instance.AddCheat( ECheatSection.RockSpawn, CheatCallbackObject.Create( "Spawn Rock A (scale x2)", OnRockSpawn, m_RockCName ) ) );
        // Parameterless callback entry; it clears every pooled object of the cheat spawner.
        m_Cheats.Add( CheatModule.Instance.AddCheat( ECheatSection.RockSpawn, CheatCallback.Create( "Remove all rocks", new CheatCallback.CallbackDelegate( OnRemoveAllRocks ) ) ) );
        
        // Initial values are read from the rock material at registration time, so the menu starts
        // at the asset's current settings.
        m_Cheats.Add( CheatModule.Instance.AddCheat( ECheatSection.RockPhysics, CheatNumericValue.Create( "Rock Physics - Static friction", new CheatNumericValue.NumericValueDelegate( OnRockSetStaticFriction ), m_RockPhysicMat.staticFriction, 0.1f ) ) );
        m_Cheats.Add( CheatModule.Instance.AddCheat( ECheatSection.RockPhysics, CheatNumericValue.Create( "Rock Physics - Dynamic friction", new CheatNumericValue.NumericValueDelegate( OnRockSetDynamicFriction ), m_RockPhysicMat.dynamicFriction, 0.1f ) ) );
        m_Cheats.Add( CheatModule.Instance.AddCheat( ECheatSection.RockPhysics, CheatNumericValue.Create( "Rock Physics - Bounciness", new CheatNumericValue.NumericValueDelegate( OnRockSetBounciness ), m_RockPhysicMat.bounciness, 0.1f ) ) );
        // Only the vertical gravity component is exposed; OnSetGravity keeps x and z.
        m_Cheats.Add( CheatModule.Instance.AddCheat( ECheatSection.RockPhysics, CheatNumericValue.Create( "Physics - Gravity", new CheatNumericValue.NumericValueDelegate( OnSetGravity ), Physics.gravity.y, 0.1f ) ) );

        // Displayed as scale times 100. Example: localScale.x of 0.8 shows 80; entering 120 sets
        // the scale to 1.2.
        m_Cheats.Add( CheatModule.Instance.AddCheat( ECheatSection.RockRoom, CheatNumericValue.Create( "Room - Size X", new CheatNumericValue.NumericValueDelegate( OnRoomSetSizeX ),       m_RoomRoot.transform.localScale.x * DEFAULT_ROOM_SIZE, 1f ) ) );
        m_Cheats.Add( CheatModule.Instance.AddCheat( ECheatSection.RockRoom, CheatNumericValue.Create( "Room - Size Y", new CheatNumericValue.NumericValueDelegate( OnRoomSetSizeY ),       m_RoomRoot.transform.localScale.y * DEFAULT_ROOM_SIZE, 1f ) ) );
        m_Cheats.Add( CheatModule.Instance.AddCheat( ECheatSection.RockRoom, CheatNumericValue.Create( "Room - Size Z", new CheatNumericValue.NumericValueDelegate( OnRoomSetSizeZ ),       m_RoomRoot.transform.localScale.z * DEFAULT_ROOM_SIZE, 1f ) ) );
        // Same three material settings as the rock entries, but applied to the room material.
        m_Cheats.Add( CheatModule.Instance.AddCheat( ECheatSection.RockRoom, CheatNumericValue.Create( "Room Physics - Static friction", new CheatNumericValue.NumericValueDelegate( OnRoomSetStaticFriction ),     m_RoomPhysicMat.staticFriction, 0.1f ) ) );
        m_Cheats.Add( CheatModule.Instance.AddCheat( ECheatSection.RockRoom, CheatNumericValue.Create( "Room Physics - Dynamic friction", new CheatNumericValue.NumericValueDelegate( OnRoomSetDynamicFriction ),   m_RoomPhysicMat.dynamicFriction, 0.1f ) ) );
        m_Cheats.Add( CheatModule.Instance.AddCheat( ECheatSection.RockRoom, CheatNumericValue.Create( "Room Physics - Bounciness", new CheatNumericValue.NumericValueDelegate( OnRoomSetBounciness ),         m_RoomPhysicMat.bounciness, 0.1f ) ) );

        // Creature entries are registered only when the object is assigned, so their callbacks
        // never see a null reference from that field.
        if ( m_Tyrux != null )
        {
            // Captured once and used only as the starting value of the scale entries; later edits
            // do not update it.
            Vector3 lInitialScale = m_Tyrux.transform.localScale;

            // The toggle starts from the object's own active flag, not its hierarchy state.
            m_Cheats.Add( CheatModule.Instance.AddCheat( ECheatSection.Tyrux, CheatToggle.Create( "Show Tyrux", new CheatToggle.CallbackDelegate( OnShowTyrux ), m_Tyrux.activeSelf ) ) );
	        m_Cheats.Add( CheatModule.Instance.AddCheat( ECheatSection.Tyrux, CheatCallback.Create( "Reset Tyrux size", new CheatCallback.CallbackDelegate( OnResetTyruxSize ) ) ) );
	        m_Cheats.Add( CheatModule.Instance.AddCheat( ECheatSection.Tyrux, CheatNumericValue.Create( "Set Tyrux X scale", new CheatNumericValue.NumericValueDelegate( OnSetTyruxScaleX ), lInitialScale.x, 0.1f ) ) );
            m_Cheats.Add( CheatModule.Instance.AddCheat( ECheatSection.Tyrux, CheatNumericValue.Create( "Set Tyrux Y scale", new CheatNumericValue.NumericValueDelegate( OnSetTyruxScaleY ), lInitialScale.y, 0.1f ) ) );
            m_Cheats.Add( CheatModule.Instance.AddCheat( ECheatSection.Tyrux, CheatNumericValue.Create( "Set Tyrux Z scale", new CheatNumericValue.NumericValueDelegate( OnSetTyruxScaleZ ), lInitialScale.z, 0.1f ) ) );

            // Rub entries exist only if the component is present at registration; their setters
            // look it up again on each call.
            RubInteraction lRubInteraction = m_Tyrux.GetComponent<RubInteraction>();

            if ( lRubInteraction != null )
            {
                m_Cheats.Add( CheatModule.Instance.AddCheat( ECheatSection.TyruxCoreInteraction, CheatNumericValue.Create( "Set rub speed", new CheatNumericValue.NumericValueDelegate( OnSetTyruxRubSpeed ), lRubInteraction.m_RubSpeed, 0.1f ) ) );
                m_Cheats.Add( CheatModule.Instance.AddCheat( ECheatSection.TyruxCoreInteraction, CheatNumericValue.Create( "Set delay before applying cooldown", new CheatNumericValue.NumericValueDelegate( OnSetTyruxRubSpeedDelayB4Cooldown ), lRubInteraction.m_DelayBeforeApplyingCoolDown, 0.1f ) ) );
                m_Cheats.Add( CheatModule.Instance.AddCheat( ECheatSection.TyruxCoreInteraction, CheatNumericValue.Create( "Set cool down speed", new CheatNumericValue.NumericValueDelegate( OnSetTyruxRubCooldownSpeed ), lRubInteraction.m_CoolDownSpeed, 0.1f ) ) );
                m_Cheats.Add( CheatModule.Instance.AddCheat( ECheatSection.TyruxCoreInteraction, CheatNumericValue.Create( "Set max rub value", new CheatNumericValue.NumericValueDelegate( OnSetTyruxRubMaxValue ), lRubInteraction.m_MaxRubQty, 0.1f ) ) );
            }
        }

        if ( m_Skya != null )
        {
            // Same pattern as the Tyrux block: the scale captured here only seeds the menu values.
            Vector3 lInitialScale = m_Skya.transform.localScale;

            m_Cheats.Add( CheatModule.Instance.AddCheat( ECheatSection.Skya, CheatToggle.Create( "Show Skya", new CheatToggle.CallbackDelegate( OnShowSkya ), m_Skya.activeSelf ) ) );
            m_Cheats.Add( CheatModule.Instance.AddCheat( ECheatSection.Skya, CheatCallback.Create( "Reset Skya size", new CheatCallback.CallbackDelegate( OnResetSkyaSize ) ) ) );
            m_Cheats.Add( CheatModule.Instance.AddCheat( ECheatSection.Skya, CheatNumericValue.Create( "Set Skya X scale", new CheatNumericValue.NumericValueDelegate( OnSetSkyaScaleX ), lInitialScale.x, 0.1f ) ) );
            m_Cheats.Add( CheatModule.Instance.AddCheat( ECheatSection.Skya, CheatNumericValue.Create( "Set Skya Y scale", new CheatNumericValue.NumericValueDelegate( OnSetSkyaScaleY ), lInitialScale.y, 0.1f ) ) );
            m_Cheats.Add( CheatModule.Instance.AddCheat( ECheatSection.Skya, CheatNumericValue.Create( "Set Skya Z scale", new CheatNumericValue.NumericValueDelegate( OnSetSkyaScaleZ ), lInitialScale.z, 0.1f ) ) );
        }
    }

    private void OnRockSpawn( object aObject )
    {
        // The as cast gives null for any non-string argument, and that null is passed on to Spawn.
        string lObjectToSpawnName = aObject as string;
        m_CheatSpawner.Spawn( lObjectToSpawnName );
    }

    private void OnRemoveAllRocks()
    {
        // Removes every object the cheat spawner has pooled, not only rocks spawned through these
        // entries.
        m_CheatSpawner.DespawnAllPooledObjects();
    }

    private void OnRockSetStaticFriction( float aInputValue )
    {
        // No range check: any value from the menu, negative included, is written to the material.
        m_RockPhysicMat.staticFriction = aInputValue;
    }

    private void OnRockSetDynamicFriction( float aInputValue )
    {
        m_RockPhysicMat.dynamicFriction = aInputValue;
    }

    private void OnRockSetBounciness( float aInputValue )
    {
        m_RockPhysicMat.bounciness = aInputValue;
    }

    private void OnSetGravity( float aInputValue )
    {
        // Physics.gravity is a struct property, so it is copied, edited and assigned back; setting
        // .y on the property directly would not compile.
        Vector3 lGravity = Physics.gravity;
        lGravity.y = aInputValue;
        Physics.gravity = lGravity;
    }

    private void OnRoomSetSizeX( float aInputValue )
    {
        // Zero and negative sizes are ignored, so the scale never reaches zero or flips sign.
        // Example: -10 leaves the room unchanged, 50 sets a scale of 0.5.
        if ( aInputValue > 0.0f )
        {
            Vector3 lNewScale = m_RoomRoot.transform.localScale;
            lNewScale.x = aInputValue / DEFAULT_ROOM_SIZE;
            m_RoomRoot.transform.localScale = lNewScale;
        }
    }

    private void OnRoomSetSizeY( float aInputValue )
    {
        // Same conversion and guard as the X axis, applied to the Y scale only.
        if ( aInputValue > 0.0f )
        {
            Vector3 lNewScale = m_RoomRoot.transform.localScale;
            lNewScale.y = aInputValue / DEFAULT_ROOM_SIZE;
            m_RoomRoot.transform.localScale = lNewScale;
        }
    }

    private void OnRoomSetSizeZ( float aInputValue )
    {
        // Same conversion and guard as the X axis, applied to the Z scale only.
        if ( aInputValue > 0.0f )
        {
            Vector3 lNewScale = m_RoomRoot.transform.localScale;
            lNewScale.z = aInputValue / DEFAULT_ROOM_SIZE;
            m_RoomRoot.transform.localScale = lNewScale;
        }
    }

    private void OnRoomSetStaticFriction( float aInputValue )
    {
        // Writes the room material, so every collider using it feels the change.
        m_RoomPhysicMat.staticFriction = aInputValue;
    }

    private void OnRoomSetDynamicFriction( float aInputValue )
    {
        m_RoomPhysicMat.dynamicFriction = aInputValue;
    }

    private void OnRoomSetBounciness( float aInputValue )
    {
        m_RoomPhysicMat.bounciness = aInputValue;
    }

    private void OnShowTyrux( bool aIsActive )
    {
        // Sets the object's own active flag; it stays hidden if a parent is inactive.
        m_Tyrux.SetActive( aIsActive );
    }

    private void OnResetTyruxSize()
    {
        // Resets to a unit scale, not to the scale captured at registration.
        m_Tyrux.transform.localScale = Vector3.one;
    }

    private void OnSetTyruxScaleX( float aInputValue )
    {
        // Transform.localScale is a struct, so one axis is changed on a copy that is then assigned
        // back; other axes keep their values.
        Vector3 lScale = m_Tyrux.transform.localScale;
        lScale.x = aInputValue;
        m_Tyrux.transform.localScale = lScale;
    }

    private void OnSetTyruxScaleY( float aInputValue )
    {
        Vector3 lScale = m_Tyrux.transform.localScale;
        lScale.y = aInputValue;
        m_Tyrux.transform.localScale = lScale;
    }

    private void OnSetTyruxScaleZ( float aInputValue )
    {
        Vector3 lScale = m_Tyrux.transform.localScale;
        lScale.z = aInputValue;
        m_Tyrux.transform.localScale = lScale;
    }

    private void OnSetTyruxRubSpeed( float aInputValue )
    {
        // Re-fetched on every call; this runs only if the entry was registered, which required the
        // component at that time.
        RubInteraction lRubInteraction = m_Tyrux.GetComponent<RubInteraction>();
        lRubInteraction.m_RubSpeed = aInputValue;
    }

    private void OnSetTyruxRubSpeedDelayB4Cooldown( float aInputValue )
    {
        RubInteraction lRubInteraction = m_Tyrux.GetComponent<RubInteraction>();
        // Written straight to the component's field with no range check.
        lRubInteraction.m_DelayBeforeApplyingCoolDown = aInputValue;
    }

    private void OnSetTyruxRubCooldownSpeed( float aInputValue )
    {
        RubInteraction lRubInteraction = m_Tyrux.GetComponent<RubInteraction>();
        lRubInteraction.m_CoolDownSpeed = aInputValue;
    }

    private void OnSetTyruxRubMaxValue( float aInputValue )
    {
        RubInteraction lRubInteraction = m_Tyrux.GetComponent<RubInteraction>();
        lRubInteraction.m_MaxRubQty = aInputValue;
    }

    private void OnShowSkya( bool aIsActive )
    {
        // Same as the Tyrux toggle, applied to the Skya object.
        m_Skya.SetActive( aIsActive );
    }

    private void OnResetSkyaSize()
    {
        // Like the Tyrux reset, this goes to a unit scale rather than the starting scale.
        m_Skya.transform.localScale = Vector3.one;
    }

    private void OnSetSkyaScaleX( float aInputValue )
    {
        // Changes one axis on a copy of the scale and writes it back, leaving Y and Z as they
        // were.
        Vector3 lScale = m_Skya.transform.localScale;
        lScale.x = aInputValue;
        m_Skya.transform.localScale = lScale;
    }

    private void OnSetSkyaScaleY( float aInputValue )
    {
        Vector3 lScale = m_Skya.transform.localScale;
        lScale.y = aInputValue;
        m_Skya.transform.localScale = lScale;
    }

    private void OnSetSkyaScaleZ( float aInputValue )
    {
        Vector3 lScale = m_Skya.transform.localScale;
        lScale.z = aInputValue;
        m_Skya.transform.localScale = lScale;
    }

    #endregion
}
