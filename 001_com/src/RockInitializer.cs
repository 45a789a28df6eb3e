/*
 * Builds a rock's components at runtime from a TSpawnableRock template. Init adds a Rigidbody,
 * Rock, RockHealth, RockDragHandler and CamTrackableObject in that order and copies template and
 * global rock config values into each. Template IDs for child rocks, the destroy effect and ore
 * are turned into names, because RockHealth spawns them from pools by name. GetScale picks a scale
 * override for the player's current character, if the template has one for it, and otherwise uses
 * the template's own scale.
 */
using UnityEngine;
using System.Collections.Generic;
using com.garrarel.dinotrux.camera;
using com.garrarel.dinotrux.character;
using com.garrarel.dinotrux.common;
using com.garrarel.dinotrux.config.ai;
using com.garrarel.dinotrux.config.spawnable;
using com.garrarel.dinotrux.spawnable.ore;
using com.garrarel.dinotrux.spawnable.rock;
using BelmeZa;

public class RockInitializer : MonoBehaviour {

    /// <summary>
    /// Copied into the Rock component when it is added; the two masks are kept separate.
    /// </summary>
    public LayerMask                    m_OnDragRaycastLayerMask    = 0;
    public LayerMask                    m_EnvironmentLayerMask      = 0;

    public TSpawnableRock               m_RockInfo                  = null;

    /// <summary>
    /// The Rigidbody is added first because RockHealth.Awake caches it, and on an active object
    /// Awake runs inside AddComponent.
    /// </summary>
    public void Init( TSpawnableRock aRockInfo )
    {
        m_RockInfo = aRockInfo;
        AddRigidBodyScript( aRockInfo );
        AddRockScript( aRockInfo );
        AddRockHealthScript( aRockInfo );
        AddRockDragHandlerScript( aRockInfo );

        gameObject.AddComponent<CamTrackableObject>();
    }

    private void AddRockDragHandlerScript( TSpawnableRock aRockInfo )
    {
        RockDragHandler lRockDragHandler            = gameObject.AddComponent<RockDragHandler>();
        // The defaults match the Rigidbody's configured drag, so switching off every override puts
        // back the template values.
        lRockDragHandler.m_DefaultDragValue         = aRockInfo.rigidbodyDrag;
        lRockDragHandler.m_DefaultDragAngularValue  = aRockInfo.rigidbodyAngularDrag;
    }

    private void AddRigidBodyScript( TSpawnableRock aRockInfo )
    {
        Rigidbody lRigidbody = gameObject.AddComponent< UnityEngine.Rigidbody >();
        lRigidbody.angularDrag = aRockInfo.rigidbodyAngularDrag;
        lRigidbody.drag = aRockInfo.rigidbodyDrag;
        // Mass also feeds RockHealth's impact calculation, so heavier rocks take more damage at
        // the same speed.
        lRigidbody.mass = aRockInfo.rigidbodyMass;
    }

    private void AddRockScript( TSpawnableRock aRockInfo )
    {
        Rock lRock                              = gameObject.AddComponent< Rock >();
        lRock.m_Scale                           = GetScale( aRockInfo );
        lRock.m_MaxRockSpeed                    = aRockInfo.maxRockSpeed;
        lRock.m_MaxFlickForce                   = aRockInfo.maxFlickForce;
        lRock.m_TouchForceAmplitude             = aRockInfo.touchForceAmplitude;
        lRock.m_RockTemplateId                  = aRockInfo.Id;

        // Without a global config, these fields keep the Rock component's own defaults.
        TSpawnableRockConfig lConfig     = TSpawnableRockConfigHelper.GetConfig();

        if ( lConfig != null )
        {
            lRock.m_MaxHoverTimeForFlick        = lConfig.maxHoverTimeForFlick;
            lRock.m_GrabDelay                   = lConfig.grabDelay;
            lRock.m_Use2dMovement               = lConfig.use2dMovement;
        
            lRock.m_EnableZMovement             = lConfig.enableZMovement;
        
            // Fixed joint values applied whenever the config exists; they do not come from the
            // config.
            lRock.m_Spring                      = 75f;
            lRock.m_Damper                      = 2f;
            lRock.m_Distance                    = 0f;
            lRock.m_AttachToCenterOfMass        = true;

            lRock.m_SelectedDrag                = lConfig.selectedDrag;
            lRock.m_SelectedAngularDrag         = lConfig.selectedAngularDrag;

            // Depths are appended from each entry's x value, in config order.
            if ( lConfig.snapPlaneDepths != null )
            {
                foreach (FloatDino dino in lConfig.snapPlaneDepths)
                {
                    lRock.m_SnapPlaneDepths.Add(dino.x);
                }
            }
        }

        // Assigned whether or not a config was found.
        lRock.m_OnDragRaycastLayerMask          = m_OnDragRaycastLayerMask;
        lRock.m_EnvironmentLayerMask            = m_EnvironmentLayerMask;
    }

    private void AddRockHealthScript( TSpawnableRock aRockInfo )
    {
        RockHealth lRockHealth              = gameObject.AddComponent< RockHealth >();
        lRockHealth.m_MaxDamage             = aRockInfo.rockMaxDamage;
        lRockHealth.m_MaxHealth             = aRockInfo.rockMaxHealth;
        lRockHealth.m_MinImpactThreshold    = aRockInfo.rockMinImpactThreshold;
        lRockHealth.m_DropOrePercentage     = aRockInfo.oreDropPercentage;

        // Looked up by the template's shake ID and converted to the ShakeData used on each
        // damaging hit.
        TCameraShake lShakeTemplate         = TCameraHelper.GetCameraShakeById( aRockInfo.cameraShake );
        lRockHealth.m_ShakeData             = ShakeData.ParseFromTemplate( lShakeTemplate );

        lRockHealth.m_RockToSpawnOnDestroy  = new List< string >();

        // Child IDs are resolved to template names, because SpawnChildrenRocks spawns from the
        // pool by name.
        foreach( string lRockChild in aRockInfo.rockToSpawnOnDestroy )
        {
            TSpawnableRock lSpecSpawn           = TSpawnableHelper.RockById( lRockChild );
            lRockHealth.m_RockToSpawnOnDestroy.Add( lSpecSpawn.Name );
        }

        // Effect and ore templates are resolved the same way, and only their names are stored.
        TSpawnableRockFx lRockFxTemplate    = TSpawnableHelper.RockFXById( aRockInfo.rockFxPlayOnDestroy );
        lRockHealth.m_RockFX                = lRockFxTemplate.Name;

        TSpawnableOre lOreTemplate          = TSpawnableHelper.OreById( aRockInfo.oreToSpawnOnDestroy );
        lRockHealth.m_Ore                   = lOreTemplate.Name;
    }

    private Vector3 GetScale( TSpawnableRock aRockInfo )
    {


        // Resolves the currently selected character so its ID can be matched against the
        // per-character scale settings.
        TCharacter lCurrentCharacterType    = TCommonItemHelper.GetCharacterByName( PlayerProfile.Instance.GetCurrentDino() );
       

        if ( aRockInfo.grabbableRockSettings != null )
        {
            
            GrabbableRockSettings lRockSettings = null;

            // The break leaves only the inner loop, so the outer loop carries on and the last
            // setting listing the character wins.
            foreach ( GrabbableRockSettings lSetting in aRockInfo.grabbableRockSettings)
            {
                foreach ( string lCharacterId in lSetting.characters )
                {
                    if ( lCharacterId == lCurrentCharacterType.Id )
                    {
                        lRockSettings = lSetting;
                        break;
                    }
                }
            }

            if ( lRockSettings != null)
            {
                // The override scale is copied field by field into a new Vector3.
                return new Vector3( lRockSettings.scale.x, lRockSettings.scale.y, lRockSettings.scale.z );
            }
        }

        // Used when there are no per-character settings or none of them lists the current
        // character.
        return new Vector3( aRockInfo.rockScaleX, aRockInfo.rockScaleY, aRockInfo.rockScaleZ );
    }
}
