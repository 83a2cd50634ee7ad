using UnityEngine;

public class GeneratePoints : MonoBehaviourBase
{
    [SerializeField]
    public Vector3[] generatePoints;
    private bool isInitialized;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        this.SetGeneratePoints();
    }

    private void SetGeneratePoints()
    {
        if (this.isInitialized)
        {
            return;
        }
        this.isInitialized = true;
    }
}
