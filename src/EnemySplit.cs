/*
 * Base for split-on-death effects; every hook does nothing unless overridden.
 */
using UnityEngine;

public class EnemySplit : MonoBehaviour
{

    virtual public void Init()
    {
    }

    virtual public void Reset()
    {
    }

    virtual public void Explode()
    {
    }
}
