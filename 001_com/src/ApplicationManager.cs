/*
 * Keeps the game object carrying this component alive across scene loads.
 */
using UnityEngine;

[AllalorManagerLauncher]
public class ApplicationManager : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
