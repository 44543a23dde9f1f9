/*
 * A singleton set in Awake that switches between environment sets, starting with Original in
 * Start. ChangeEnvironment hides the current set and takes the first set whose name matches. Linq
 * First throws if none matches. It then shows that set, takes its ground pieces and returns them
 * to their starting positions.
 */
using UnityEngine;
using System.Linq;

public class EnvironmentManager : MonoBehaviour
{
    public static EnvironmentManager Instance;
    public EnvironmentSet[] environments;
    public Ground[] currentGroundObjects;
    public EnvironmentSet currentEnvironment;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        ChangeEnvironment(EnvironmentName.Original);
    }

    public void ResetGrounds()
    {
        for(int i = 0; i < currentGroundObjects.Length; i++)
        {
            currentGroundObjects[i].ResetGround ();
        }
    }

    public void ChangeEnvironment(EnvironmentName _environmentName)
    {
        //deactivate old environment
        if (currentEnvironment)
        {
            currentEnvironment.gameObject.SetActive(false);
        }
        //switch references
        currentEnvironment = environments.First(env => env.environmentName == _environmentName);
        //activate environment
        currentEnvironment.gameObject.SetActive(true);
        currentGroundObjects = currentEnvironment.groundPieces;
        //reset grounds
        ResetGrounds();
    }
}
