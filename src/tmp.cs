/*
 * While gen is true, it regenerates the attached MeshGen's heightmap at index i on every frame.
 */
using UnityEngine;


public class tmp : MonoBehaviour
{
    private MeshGen mg;
    public bool gen = false;
    public int i = 2;
    void Start()
    {
        mg = gameObject.GetComponent<MeshGen>();
    }

    // Update is called once per frame
    void Update()
    {
        if (gen == true)
        {
            mg.currentIndex = i;
            mg.GenerateHeightmap();
        }
    }
}
