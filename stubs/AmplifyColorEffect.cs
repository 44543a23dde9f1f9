// Stand-in for the Amplify Color plug-in's camera effect (AmplifyColorEffect): a camera component
// that holds the colour look-up texture set on it.
using UnityEngine;

public class AmplifyColorEffect : MonoBehaviour
{
    public Texture LutTexture;
}
