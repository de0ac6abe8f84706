/*
 * Idle state of the block-grab spell: while the spell is ready it casts from the main camera each
 * frame, previews the targeted voxel with the block wrapper, and on fire hold removes that voxel,
 * passes its material to the spell and moves to the Return state. Initialize must run before
 * EnterState or Update, since both use the blockShot reference it sets.
 */
using UnityEngine;
using radium;

public class BlockShotIdle : State {

  private BlockShotSpell blockShot;
  private TerrainManager terrain;
  private TotalRayCastHit hit;
  private LayerMask mask;

  public BlockShotIdle () {
    label = StateLabel.Idle;
    terrain = TerrainManager.instance;
    // Hits on the NPC and ship layers can stop the ray, but they only count as a grab target when
    // the hit also reports touchedVoxel and useVoxelRay.
    mask = (1 << LayerMask.NameToLayer("NPCs") |
            1 << LayerMask.NameToLayer("NPCGhosts") |
            1 << LayerMask.NameToLayer("VoxelTerrain") |
            1 << LayerMask.NameToLayer("Ship"));
  }
  public override void Initialize () {
    blockShot = (BlockShotSpell) parent.monoBehavior;
  }
  public override void EnterState() {
    blockShot.blockWrapper.SetActive(false);
    blockShot.loopSource.play = false;
  }
  public override void ExitState () {
    blockShot.blockWrapper.SetActive(false);
  }

  public override void Update () {
    bool found = false;

    if (blockShot.spell.isReady) {
      bool cast = terrain.TotalRayCast(
          blockShot.spell.mainCamTransform.position,
          blockShot.spell.mainCamTransform.forward,
          BlockShotSpell.MAX_GRAB_DIST,
          out hit,
          mask
          );

      // The hit point must be strictly above waterLevel, so voxels at or below the water line are
      // never shown or grabbed.
      if (cast && hit.touchedVoxel && hit.useVoxelRay && hit.point.y > terrain.waterLevel) {
        found = true;
      }

      if ( found ) {
        Vector3 voxelCenter = terrain.WorldVoxelToWorldSpace(hit.voxelHit.voxelPosition);
        blockShot.blockWrapper.SetActive(true);
        blockShot.blockWrapper.transform.rotation = Quaternion.identity;
        blockShot.blockWrapper.transform.position = voxelCenter;

        if (blockShot.input.fireHold){
          // Clearing the voxel to Air and handing its material to the spell happen on the same
          // frame, so the block leaves the terrain as the spell takes it.
          terrain.EditTerrain(hit.voxelHit.voxelPosition, BlockTypes.Air);
          blockShot.GrabBlock((byte)hit.voxelHit.material, voxelCenter); // the hit holds the material as an int
          parent.TransitionTo(StateLabel.Return);
          return;
        }
      }
    }

    if (!found) {
      // The preview hides whenever the spell is not ready or no valid voxel was hit this frame.
      blockShot.blockWrapper.SetActive(false);
    }
  }
}
