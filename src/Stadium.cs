using UnityEngine;
using ShadowFrame;

public class Stadium : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
