/*
 * Drives a chase camera and fades obstacles that block its view of the target. LateUpdate places
 * the camera each frame in one of three modes: fixed to a front mount, straight above the target,
 * or trailing behind it with damped yaw and height. Update sweeps a sphere from the target toward
 * the camera, gives the renderers it hits the transparent shader, and gives renderers no longer
 * hit their default shader back. Start looks for a child named Front under the target when no
 * front mount is assigned.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CamSmoothFollow : MonoBehaviour
{
	public Transform target;
	public float distance = 10f;
	public float height = 5f;
	public float topCameraOffset = 30f;
	public float targetHeightRatio = 0.5f;
	/// <summary>
	/// Each damping value is multiplied by Time.deltaTime to get the lerp factor for a frame; at 60
	/// fps a value of 2 closes about 3.3% of the remaining gap per frame.
	/// </summary>
	public float heightDamping = 2f;
	public float rotationDamping = 3f;
	public float wantedRotationAngle;
	public bool autoRotate = false;
	float lastWantedRotation;
	Vector3 tmp_vec;

//Occlusion
  List<Renderer> obstructedObjects = new List<Renderer>();
  /// <summary>
  /// Renderers faded in the previous Update, kept so that those no longer hit can have their
  /// default shader restored.
  /// </summary>
  List<Renderer> lastObstructedObjects = new List<Renderer>();
    RaycastHit[] hits;
    RaycastHit hit;
    Vector3 rayDirection;
    float rayDistance;
    float capsuleSize = 1;
    public bool obstacleOpaque = true;

    public Shader defaultShader;
    public Shader transparentShader;
    Renderer tmpRenderer;


    Vector3 p1,p2;
 
    /// <summary>
    /// This is a layer index, not a mask; Update shifts it into a bitmask for the cast.
    /// </summary>
    int layerMask {get {return TagManager.obstacleLayer; }}
  

    void Start()
    {


        if (vehicleFront == null) {
            
            vehicleFront = target.Find("Front");
            
        }
        
        
        }
		
    void Update()
    {

        if (!obstacleOpaque)
            return;

  // The list is copied before it is cleared, because the current list is refilled below and then
  // compared against this snapshot.
  lastObstructedObjects = new List<Renderer>(obstructedObjects);

  obstructedObjects.Clear();

        rayDirection = transform.position - target.position;
        // Two units are trimmed so that the sweep stops short of the camera.
        rayDistance = Vector3.Distance(target.position, transform.position) - 2;


        // Both ends sit half a unit above the target, so the capsule cast sweeps a sphere of
        // radius capsuleSize.
        p1 = target.position + transform.up * 0.5f;
        p2 = target.position + transform.up * 0.5f;



        hits = Physics.CapsuleCastAll(p1,p2,  capsuleSize, rayDirection, rayDistance, 1 << layerMask);


        if(renderVolume)
            RenderVolume(p1,p2, capsuleSize, rayDirection, rayDistance);

        for (int i = 0; i < hits.Length; ++i)
        {
            hit = hits[i];

            tmpRenderer = hit.collider.gameObject.GetComponent<Renderer>();


            if (tmpRenderer != null)
            {
                obstructedObjects.Add(tmpRenderer);

                if (tmpRenderer)
                {
                    foreach (var mat in tmpRenderer.materials)
                        mat.shader = transparentShader;
                }
            }
        }

        // A renderer hit again this frame keeps its transparent shader; only the renderers that
        // dropped out get defaultShader back.
        foreach (var item in lastObstructedObjects.Where(r => !obstructedObjects.Contains(r)).ToList())
        {
                foreach (var mat in item.materials)
                    mat.shader = defaultShader;
        }
    }

    Transform shape;
    Material mat;

    void RenderVolume (Vector3 p1, Vector3 p2,float radius, Vector3 dir, float distance)
    {
        // The cube is created once and then reused; its collider is removed so that it takes no
        // part in physics or casts.
        if (!shape)
        {
            shape = GameObject.CreatePrimitive(PrimitiveType.Cube).transform;

            Destroy(shape.collider);

            shape.renderer.material = mat;
        }




        var scale = Vector3.zero;

        // The box spans the whole sweep: with radius 1, equal ends and distance 8, the scale is
        // (2, 2, 10).
        float d = 2 * radius;

        scale.x = d;
        scale.y = (Vector3.Distance(p2,p1) + d);
        scale.z = (distance + d);

        shape.localScale = scale;

        // With equal ends this is p1 plus half the sweep, which is the middle of the swept path.
        shape.position = (p1 + p2+ dir.normalized * distance) / 2;

        shape.rotation = Quaternion.LookRotation(dir, p2 - p1);

        shape.renderer.enabled = true;

    }

    public bool frontCarCamera = false;
    public Transform vehicleFront;
    public bool topCarCamera = false;

    Quaternion currentRotation;
    float currentHeight;
    public bool renderVolume = false;
     
    void LateUpdate ()
    {
        if (!target)
            return;
        // Front mode copies the mount's pose directly, with no smoothing.
        if(frontCarCamera ){
            transform.position = vehicleFront.position;              
            transform.rotation = vehicleFront.rotation;  
            
            
        }else{
           
            // Starting from the camera's own yaw lets LerpAngle ease toward the goal across the
            // 0/360 wrap, so a move from 350 to 10 passes through 0.
            float wantedRotation = transform.eulerAngles.y;
            float wantedHeight = target.position.y + height;
            if(autoRotate){
                wantedRotationAngle = target.eulerAngles.y;
            }else{

                wantedRotationAngle = SingletonBehaviour<TouchSteering>.instance.cameraRotation;                }
             
            currentHeight = transform.position.y;
   

            wantedRotation =
                Mathf.LerpAngle (wantedRotation, wantedRotationAngle, rotationDamping * Time.deltaTime);
         
            currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);
         
            currentRotation = Quaternion.Euler (0, wantedRotation, 0);
         

            // Top mode ignores distance and the damped height and looks straight down (pitch 90)
            // from topCameraOffset above the target.
            if (topCarCamera) {
                transform.position = target.position;
                transform.position += Vector3.up * topCameraOffset;
                transform.rotation = Quaternion.Euler(90, wantedRotation, 0);            
            }else{
                transform.position = target.position;
                // With yaw 0 and distance 10 the camera sits 10 units behind the target along -Z;
                // its Y is then replaced by the damped height.
                transform.position -= currentRotation * Vector3.forward * distance;
                tmp_vec.x = transform.position.x;
                tmp_vec.y = currentHeight;
                tmp_vec.z = transform.position.z;              
                transform.position = tmp_vec;
                
            }
            if(!topCarCamera)
                transform.LookAt (target.position + Vector3.up * targetHeightRatio);

        }

    }

}
