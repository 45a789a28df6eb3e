/*
 * Lets the player press, drag and drop an actor through a state machine stepped from FixedUpdate.
 * A press from Free starts a tap-or-grab check, holding past the configured delay enters Moving,
 * release drops into Falling, floor contact leads to Landing, and the idle animation returns the
 * actor to Free. While Moving, a DragJoint spring pulls the rigidbody toward the touch point
 * projected on a plane through the grab point, with drag raised and then restored on exit. Landing
 * snaps the body onto the environment, shakes the camera, spawns an FX and pushes nearby rocks.
 * Init must run first: it wires references, the state machine and input, and only then sets the
 * flag FixedUpdate checks.
 */
using UnityEngine;
using allalor.common.patterns;
using BelmeZa;

/// <summary>
/// Cette classe permet de controler un character du jeu avec le joueur
/// </summary>
public class ActorPlayerInteraction : MonoBehaviour
{
    /// <summary>
    /// Each event starts as an empty delegate, so subscribers and callers need no null checks;
    /// picked up fires on entering Moving, released on leaving it, and landed when Landing ends.
    /// </summary>
    public System.Action OnActorPickedUpEvent = () => { };
    public System.Action OnActorLandedEvent = () => { };
    public System.Action OnActorReleasedEvent = () => { };
    private const string FLOOR_TAG = "FloorCollider";
    /// <summary>
    /// Format pattern filled with the character's unique name in Init to build the hanging loop
    /// sound id.
    /// </summary>
    private const string HANGING_SFX_NAME = "SFX_{0}_HangingCycle";

    /// <summary>
    /// Spring, damper and distance are passed as-is to DragJoint.Attach; m_Drag and m_AngularDrag
    /// replace the rigidbody's own values only while the actor is held.
    /// </summary>
    public float m_Distance;
    public float m_Spring = 75.0f;
    public float m_Damper = 2.0f;
    public float m_Drag = 10.0f;
    public float m_AngularDrag = 5.0f;
    public bool m_AttachToCenterOfMass = true;
    private string m_LandingFxName = string.Empty;

    /// <summary>
    /// Nothing in this class enters Invalid; Free is the resting state set at the end of
    /// SetupStateMachine.
    /// </summary>
    private enum States { Invalid, Free, CheckTapOrGrab, Moving, Falling, Landing }
    private StateMachine m_SM = null;
    private NeedSystem m_NeedSystem;
    private Rigidbody m_RigidBody;
    private Collider m_InteractionCollider;
    private BTAnimController m_BTAnimController;
    private bool m_Init;
    private DragJoint m_DragJoint;
    private float m_PrevDrag;
    private float m_PrevAngularDrag;
    private Plane m_Plane;
    private LayerMask m_EnvironmentLayerMask;
    private Shaker m_CamShaker;
    private ShakeData m_ShakeOnLandData;
    private float m_ExplosionRadius;
    private float m_ExplosionPower;
    private float m_ExplosionUpwardModulation;
    private bool m_InputRegistered;
    private bool m_TouchingFloor;
    private float m_TapOrMoveTimer;
    /// <summary>
    /// Counts overlapping floor colliders so that leaving one of several floor contacts does not
    /// clear m_TouchingFloor.
    /// </summary>
    private int m_NbFloorContact;
    private string m_RealHangingSFXName = null;

    public void Init(string aCharUniqueName, Rigidbody aRigidBody, Collider aInteractionCollider, BTAnimController aAnimCtrl)
    {
        m_RigidBody = aRigidBody;
        m_InteractionCollider = aInteractionCollider;
        m_BTAnimController = aAnimCtrl;
        // Mask for the downward landing raycast in OnExitFalling.
        m_EnvironmentLayerMask = LayerMask.GetMask("Environment", "ActorInteractionAndOreCollision");
        // The drag spring is a scene object found by name, not a component of this actor.
        m_DragJoint = GameObject.Find("DragSpringJoint").GetComponent<DragJoint>();
        m_NeedSystem = gameObject.GetComponent<NeedSystem>();
        m_RealHangingSFXName = string.Format(HANGING_SFX_NAME, aCharUniqueName);

        Debug.Log("Hanging SFX name : " + m_RealHangingSFXName);

        // Etats de mode de jeu
        SetupStateMachine();
        RegisterInputTrigger();

        // The character template drives the optional camera shake, landing FX and explosion force;
        // each setup leaves its fields at their defaults when the template gives nothing.
        com.garrarel.dinotrux.character.TCharacter character = TCommonItemHelper.GetCharacterByName(aCharUniqueName);
        SetupCameraShake(character);
        SetupLandingFx(character);
        SetupExplosionForce(character);

        // Set last so FixedUpdate does not step the state machine before setup has finished.
        m_Init = true;
    }

    /// <summary>
    /// Initialise la machine à états utilisé pour contrôler la dino
    /// </summary>
    private void SetupStateMachine()
    {
        m_SM = new StateMachine();

		// These states have no callbacks; Free simply waits for OnActorPickedUp to move it on.
		m_SM.AddStates(States.Invalid);
		m_SM.AddStates(States.Free);

		m_SM.AddState(States.CheckTapOrGrab, StateMachine.TypeActionState.OnEnter, EnterCheckTapOrGrab);
		m_SM.AddState(States.CheckTapOrGrab, StateMachine.TypeActionState.FixedUpdate, UpdateCheckTapOrGrab);
		m_SM.AddState(States.CheckTapOrGrab, StateMachine.TypeActionState.OnExit, ExitCheckTapOrGrab);

		m_SM.AddState(States.Moving, StateMachine.TypeActionState.OnEnter, OnEnterMove);
        m_SM.AddState(States.Moving, StateMachine.TypeActionState.FixedUpdate, UpdateMove);
        m_SM.AddState(States.Moving, StateMachine.TypeActionState.OnExit, OnExitMove);

        m_SM.AddState(States.Falling, StateMachine.TypeActionState.OnEnter, OnEnterFalling);
        m_SM.AddState(States.Falling, StateMachine.TypeActionState.FixedUpdate, UpdateFalling);
        m_SM.AddState(States.Falling, StateMachine.TypeActionState.OnExit, OnExitFalling);

        // Landing has only a tick callback; its entry work is done in OnExitFalling when the next
        // state is Landing.
        m_SM.AddState(States.Landing, StateMachine.TypeActionState.FixedUpdate, UpdateLanding);
		m_SM.SetState(States.Free);
    }

    private void SetupCameraShake(com.garrarel.dinotrux.character.TCharacter aCharacter)
    {
        // Shake is off when the template disables it or names no shake; a null m_CamShaker makes
        // ApplyCameraShake do nothing.
        if( !aCharacter.applyCameraShakeOnLand || string.IsNullOrEmpty( aCharacter.cameraShakeOnLand ))
        {
            m_CamShaker = null;
            return;
        }

        com.garrarel.dinotrux.camera.TCameraShake shake = TCameraHelper.GetCameraShakeById(aCharacter.cameraShakeOnLand);
        m_ShakeOnLandData = ShakeData.ParseFromTemplate(shake);
        m_CamShaker = Camera.main.GetComponent<Shaker>();
    }

    private void SetupLandingFx(com.garrarel.dinotrux.character.TCharacter aCharacter)
    {
        // An empty id leaves m_LandingFxName empty, which OnExitFalling treats as no FX to spawn.
        if( string.IsNullOrEmpty( aCharacter.landingFx ))
        {
            return;
        }

        com.garrarel.dinotrux.spawnable.fx.TSpawnableFx curFx = TSpawnableHelper.GetFxById(aCharacter.landingFx);
		if(curFx != null)
        {
            m_LandingFxName = curFx.Name;
        }
    }

    private void  SetupExplosionForce(com.garrarel.dinotrux.character.TCharacter aCharacter)
    {
        com.garrarel.dinotrux.common.TExplosionForce explosion = TExplosionForceHelper.GetExplosionForceById(aCharacter.landingExplosionForce);
        // When no explosion is found the three fields stay at 0, and ApplyExplosion then returns
        // early.
        if( explosion != null )
        {
            m_ExplosionPower = explosion.power;
            m_ExplosionRadius = explosion.radius;
            m_ExplosionUpwardModulation = explosion.upwardModulation;
        }
    }

    /// <summary>
    /// Setup de l'input du joueur pour intercepter le toucher sur la dino
    /// </summary>
    private void RegisterInputTrigger()
    {
		UIEventListener uiListener = UIEventListener.Get(m_InteractionCollider.gameObject);
		// m_InputRegistered lets EnableInteraction and DisableInteraction avoid adding or removing
		// the handler twice.
		uiListener.onPress += OnActorPickedUp;
        m_InputRegistered = true;
    }

    private void UnregisterInputTrigger()
    {
		UIEventListener uiListener = UIEventListener.Get(m_InteractionCollider.gameObject);
		uiListener.onPress -= OnActorPickedUp;
        m_InputRegistered = false;
    }

    void OnCollisionEnter(Collision aCol)
    {
        DestroyRockOnContact(aCol);
        if(aCol.gameObject.tag == FLOOR_TAG )
        {
            m_TouchingFloor = true;
            ++m_NbFloorContact;
        }
    }

    void OnCollisionExit(Collision aCol)
    {
        if(aCol.gameObject.tag == FLOOR_TAG )
        {
            --m_NbFloorContact;
            // Clamped at 0 so an exit without a counted enter cannot make the count negative.
            m_NbFloorContact = Mathf.Max(0, m_NbFloorContact);
            if( m_NbFloorContact == 0 )
            {
                m_TouchingFloor = false;
            }
        }
    }

    private void DestroyRockOnContact(Collision aCol)
    {
        // Rocks touched are destroyed only while falling or landing, not while dragged or at rest.
        if(m_SM.CurrentState == (int)States.Falling || m_SM.CurrentState == (int)States.Landing )
        {
            RockHealth rockHealth = aCol.gameObject.GetComponent<RockHealth>();
            if( rockHealth != null )
            {
                rockHealth.DestroyRock(true, true);
            }
        }
    }

    /// <summary>
    /// Donne la possibilité au joueur de prendre une dino pour la tourner et changer la vue de celle ci
    /// </summary>
    private void OnActorPickedUp(GameObject aGO, bool aIsPressed)
    {
        // A press from Free starts the tap check, and a press in any other state grabs at once; a
        // release during the tap check is a tap and returns to Free, and any other release goes to
        // Falling.
        if (aIsPressed)
        {
        	if(m_SM.CurrentState == (int)States.Free)
            {
                // On vérifie que la dino ne soit pas en train de faire un clic long ou un simple tap
                m_SM.SetState(States.CheckTapOrGrab);
            }
            else
            {
                m_SM.SetState(States.Moving);
            }
        }
        else
        {
        	if(m_SM.CurrentState == (int)States.CheckTapOrGrab)
            {
                m_SM.SetState(States.Free);
            }
            else
            {
                m_SM.SetState(States.Falling);
            }
        }
    }

    void FixedUpdate()
    {
        if (!m_Init)
        {
            return;
        }

        m_SM.SMFixedUpdate();
    }
    
    void EnterCheckTapOrGrab()
    {
        m_TapOrMoveTimer = 0.0f;
    }
    void UpdateCheckTapOrGrab()
    {
        // Example: with a 0.5 s delay and a 0.02 s fixed step, the grab starts after about 25
        // ticks of holding.
        m_TapOrMoveTimer += Time.fixedDeltaTime;
        if( m_TapOrMoveTimer >= TGlobalConfigHelper.GetTapOrGrabDelay() )
        {
            m_SM.SetState(States.Moving);        
        }
    }

    void ExitCheckTapOrGrab()
    {
        // Only leaving to Free counts as a tap and sends a player stimulus; leaving to Moving is a
        // grab and sends nothing.
        if(m_SM.NextState == (int)States.Free && m_NeedSystem != null )
        {
            ActorManager.Instance.ApplyStimuliActorTapByPlayer( m_NeedSystem.m_Actor );
        }
    }

    void OnEnterMove()
    {
        OnActorPickedUpEvent.Invoke();
        // The hanging loop plays only if the formatted id exists in the audio setup.
        if( !string.IsNullOrEmpty( m_RealHangingSFXName ) && AudioController.IsValidAudioID(m_RealHangingSFXName) )
        {
            AudioManager.Instance.PlaySound( m_RealHangingSFXName, 1.0f );
        }

        m_BTAnimController.SetState("IsPickedTrigger");
        m_RigidBody.isKinematic = false;
        Vector3 attachPos;
        // Attaching at the center of mass turns gravity off so the spring alone holds the body;
        // otherwise the body is hooked at the touched point with gravity still on.
        if ( m_AttachToCenterOfMass )
        {
            attachPos = m_RigidBody.worldCenterOfMass;
            m_RigidBody.useGravity = false;
        }
        else
        {
            attachPos = UICamera.lastHit.point;
        }
        m_DragJoint.Attach( m_RigidBody, attachPos, m_AttachToCenterOfMass, m_Spring, m_Damper, m_Distance );
        // The plane has a world-forward normal through the attach point, so dragging keeps the
        // grab point's world Z fixed.
        m_Plane = ComputePlane( attachPos );
        // The original drag values are saved here and restored in OnExitMove.
        m_PrevDrag = m_RigidBody.drag;
        m_PrevAngularDrag = m_RigidBody.angularDrag;
        m_RigidBody.drag = m_Drag;
        m_RigidBody.angularDrag = m_AngularDrag;
    }

    void UpdateMove()
    {
        // Each tick the clamped touch position becomes a ray, the ray meets the drag plane, and
        // the joint target moves to that point.
        Ray ray = Camera.main.ScreenPointToRay(GetClampedLastTouchPos());
        float hitDistance;
        m_Plane.Raycast(ray, out hitDistance);
        m_DragJoint.MoveTo(ray.GetPoint(hitDistance));
    }

    void OnExitMove()
    {
        // Undoes OnEnterMove: restores drag, detaches the joint, turns gravity back on and stops
        // the hanging loop.
        m_RigidBody.drag = m_PrevDrag;
        m_RigidBody.angularDrag = m_PrevAngularDrag;
        m_DragJoint.Detach( m_RigidBody );
        m_RigidBody.useGravity = true;
        m_RigidBody.isKinematic = false;
        if( AudioController.IsPlaying(m_RealHangingSFXName) )
        {
            AudioController.Stop(m_RealHangingSFXName);
        }
        OnActorReleasedEvent.Invoke();
    }

    void OnEnterFalling()
    {
        m_BTAnimController.SetState("IsFallingTrigger") ;
        // Velocity is zeroed on entering Falling so the drop starts from rest instead of keeping
        // the motion from the drag.
        m_RigidBody.velocity = Vector3.zero;
        m_RigidBody.angularVelocity = Vector3.zero;
    }

    void UpdateFalling()
    {
        // m_TouchingFloor is set by the collision callbacks, so the switch happens on the first
        // fixed tick after floor contact.
        if( m_TouchingFloor )
        {
            m_SM.SetState( States.Landing );
        }
    }

    void OnExitFalling()
    {
        // The landing work runs only when leaving Falling for Landing; a new press that leaves
        // Falling for Moving skips it.
        if( m_SM.NextState == (int)States.Landing )
        {
            ApplyCameraShake();
            m_BTAnimController.SetState("IsLandingTrigger") ;
            m_RigidBody.velocity = Vector3.zero;
            m_RigidBody.angularVelocity = Vector3.zero;
            // Made kinematic so the body stays where the raycast snaps it.
            m_RigidBody.isKinematic = true;
            RaycastHit hit;
            Vector3 rayOrigin = transform.position;
            // The ray starts at world height 5 above the actor's x and z and searches 100 units
            // down; its hit point is the landing position, the explosion centre and the FX spawn
            // point.
            rayOrigin.y = 5.0f;
            if(Physics.Raycast(rayOrigin, Vector3.down, out hit, 100.0f, (int)m_EnvironmentLayerMask))
            {
                m_RigidBody.position = hit.point;
                ApplyExplosion( hit.point );
                if(!string.IsNullOrEmpty( m_LandingFxName ))
                {
                    RockManager.Instance.GetPoolGroup(PoolGroupName.FX).Spawn( m_LandingFxName, hit.point, null);
                }
            }
        }
    }

    void UpdateLanding()
    {
        // Waits for the animation controller to report idle before firing the landed event and
        // freeing the actor.
        if( m_BTAnimController.IsIdle )
        {
            OnActorLandedEvent.Invoke();
            m_SM.SetState( States.Free );
        }
    }

    /// <summary>
    /// Permet de récupérer les coordonnées de l'écran du doigt du joueur
    /// </summary>
    private Vector2 GetClampedLastTouchPos()
    {
        Vector2 lastTouchPos = UICamera.lastTouchPosition;
        // Example: on a 1920x1080 screen, a touch at (-30, 1200) becomes (0, 1080).
        lastTouchPos.x = Mathf.Clamp(lastTouchPos.x, 0, Screen.width);
        lastTouchPos.y = Mathf.Clamp(lastTouchPos.y, 0, Screen.height);
        return lastTouchPos;
    }

    private Plane ComputePlane( Vector3 aPos)
    {
        Vector3 normal = Vector3.forward;
        return new Plane( normal, aPos );
    }

    private void ApplyCameraShake()
    {
        if( m_CamShaker != null )
        {
            m_CamShaker.CustomShake(m_ShakeOnLandData);
        }
    }

	public void EnableInteraction()
	{
		if( !m_InputRegistered )
		{
        	RegisterInputTrigger();
		}
	}

    public void DisableInteraction()
    {
        if( m_InputRegistered )
        {
            UnregisterInputTrigger();

            // Sends a synthetic release when the actor is in the tap check or held: from
            // CheckTapOrGrab it counts as a tap back to Free, and from Moving it drops to Falling.
            if(m_SM.CurrentState == (int)States.CheckTapOrGrab || m_SM.CurrentState == (int)States.Moving )
            {
                OnActorPickedUp( null, false );
            }
        }      
    }

    private void ApplyExplosion( Vector3 aPos)
    {
        // juste un check pour éviter de ramer si aucun paramètre n'est présent
        if( m_ExplosionRadius <= 0 || m_ExplosionPower <= 0 )
        {
            return;
        }

        // Only bodies that also carry a Rock component get the velocity-change impulse, with
        // falloff over the same radius.
        Collider[] cols = Physics.OverlapSphere( aPos, m_ExplosionRadius);
        foreach( Collider col in cols )
        {
            Rigidbody rb = col.GetComponent<Rigidbody>();
            if( rb != null )
            {
                // un petit check de plus pour s'assurer que la zone affectée par la force est seulement constée de ROCKS ( on sait jamais)
                if( col.GetComponent<Rock>() != null )
                {
                    rb.AddExplosionForce(m_ExplosionPower, aPos, m_ExplosionRadius, m_ExplosionUpwardModulation, ForceMode.VelocityChange);
                }
            }
        }
    }

}
