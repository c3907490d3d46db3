/*
 * Moves its object 1.4 units along the local z axis every frame, regardless of frame time.
 */
using UnityEngine;

public class MenuAircraftAnim : MonoBehaviour
{
   
    void Start()
   {
        
    }

    void Update()
    {
        this.transform.localPosition = new Vector3(this.transform.localPosition.x,
                                                   this.transform.localPosition.y, 
                                                   this.transform.localPosition.z + 1.4f);
    }
}
