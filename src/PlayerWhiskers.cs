/*
 * Pushes the player up onto the ledge ahead while they walk into it. Each physics step, it turns
 * this object toward the input direction and finds the centre of the voxel below the player. If
 * that voxel has ground beneath it, the code casts forward. When the cell one voxel above the
 * struck block is empty and the player is moving, it adds stepForce upward. Nothing runs while
 * forceStationary is set.
 */
using UnityEngine;

public class PlayerWhiskers : MonoBehaviour {

    //Links
    public Rigidbody playerBody;
    public LayerMask clipMask;

    //Components
    private InputControl input;

    //Control
    public float stepForce = 0.4f;

    private Vector3 moveDirection;
    private float moveMagnitude;
    private TotalRayCastHit ray_hit;

    private float inv_voxel_size;
    private Vector3 half_voxel;

    private Vector3 feet;

    private Vector3 enter_block;
    private Vector3 force;
    private radium.IntVec3 enter_coord;
    private byte enter_voxel;

    private TerrainManager terrain;
    private ArgonMain main;

    void Start(){
        input = InputControl.instance;
        terrain = TerrainManager.instance;
        main = ArgonMain.instance;

        // The force is built once, so changing stepForce after Start has no effect.
        force = new Vector3(0, stepForce, 0);
        float voxelSize = terrain.data.voxelSize;
        half_voxel = new Vector3(voxelSize*0.5f, voxelSize*0.5f, voxelSize*0.5f);

        inv_voxel_size = 1f / terrain.data.voxelSize;
    }

    void FixedUpdate(){

        if(main.forceStationary){
            return;
        }

        // moveMagnitude comes from the raw input before it is converted into world direction, so
        // it ranges with the stick input.
        moveDirection.Set (input.moveX, 0f, input.moveY);
        moveMagnitude = moveDirection.magnitude;
        moveDirection = playerBody.transform.TransformDirection(moveDirection);

        if(moveMagnitude > 0.1f){
            Quaternion lookAngle = Quaternion.LookRotation(moveDirection);
            // In FixedUpdate, Time.deltaTime is the fixed step. At 0.02 s, each step covers 20% of
            // the remaining turn.
            transform.rotation = Quaternion.Slerp(transform.rotation, lookAngle, Time.deltaTime * 10);
        }

        //get feet
        feet = playerBody.transform.position;
        // With voxelSize 1 and y = 5.3: floor gives 5, minus one voxel gives 4, and after
        // half_voxel the point is 4.5, the centre of the voxel below.
        feet.x = Mathf.Floor(feet.x * inv_voxel_size) * terrain.data.voxelSize;
        feet.y = Mathf.Floor(feet.y * inv_voxel_size) * terrain.data.voxelSize - terrain.data.voxelSize;
        feet.z = Mathf.Floor(feet.z * inv_voxel_size) * terrain.data.voxelSize;
        feet += half_voxel;

        //check if we are grounded
        float total_length = terrain.data.voxelSize * 0.5f;
        if(!terrain.TotalRayCast(feet, Vector3.down, total_length, out ray_hit, clipMask)){
            Debug.DrawRay(feet, Vector3.down*total_length, Color.green);
            return;
        }
        Debug.DrawRay(feet, Vector3.down*total_length, Color.red);
            
        //check if we are obstructed at 1 + 6.5*moveMagnitude
        float mag = 1 + 6.5f*moveMagnitude;
        if(terrain.TotalRayCast(feet, transform.forward, mag, out ray_hit, clipMask)){

            //get block 
            enter_block = ray_hit.point - ray_hit.normal*0.5f;
            enter_block.y += terrain.data.voxelSize;

            //convert
            enter_coord = terrain.WorldSpaceToWorldVoxel(enter_block);
            enter_voxel = terrain.GetWorldVoxel(enter_coord);

            //check if obstruction is a clear or a voxel
            if(enter_voxel == 0 && moveMagnitude > 0.1f)
                playerBody.AddForce(force, ForceMode.VelocityChange);
        }
    }
}
