/*
 * Holds the byte materials of one box of voxels, where 0 means empty, and answers reads and writes
 * that may land in one of the surrounding containers linked through the neighbor arrays. Voxels
 * sit in one flat array with x fastest, then y, then z. PosToIndex and IndexToPos convert between
 * positions and indexes. A parallel onSurface bit marks solid voxels with an exposed face.
 * InitializeSurfaceBlockState fills it once, and EditVoxel keeps it current for the edited voxel
 * and its six face neighbors, including across borders. The class never allocates rawVoxels or
 * onSurface and never fills the neighbor slots, so callers must set them first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using radium;


public class VoxelContainer {
	/// <summary>
	/// Extent along both x and z, so the box is width by height by width.
	/// </summary>
	public int width;
	public int height;
	public int numVoxels;
	public float size;
	/// <summary>
	/// Face neighbors by slot: 0 is +z, 1 is +x, 2 is -z, 3 is -x. These slots are inferred from
	/// the border checks below.
	/// </summary>
	public VoxelContainer[] fourNeighbors = new VoxelContainer[4];
	/// <summary>
	/// Slots run clockwise from +z in the same (x, z) order as neighborCoords: 0 (0,+1), 1 (+1,+1),
	/// 2 (+1,0), up to 7 (-1,+1).
	/// </summary>
	public VoxelContainer[] eightNeighbors = new VoxelContainer[8];
	private int widthTimesHeight;

	public byte[] rawVoxels;
	/// <summary>
	/// One bit per voxel, indexed exactly like rawVoxels.
	/// </summary>
	public BitArray onSurface;
	public bool surfaceStateInitialized;
	private List<IntVec2> neighborCoords = new List<IntVec2>(8);
	/// <summary>
	/// Scratch fields reused by the neighbor queries, so those calls allocate nothing.
	/// </summary>
	private IntVec3[] coord = new IntVec3[6];
	private IntVec3 n = new IntVec3();

	public VoxelContainer(int in_width, int in_height, float in_size) {
		size = in_size;
		width = in_width;
		height = in_height;
		numVoxels = width*width*height;
		widthTimesHeight = width*height;
		surfaceStateInitialized = false;

		neighborCoords.Add(new IntVec2( 0, 1));
		neighborCoords.Add(new IntVec2( 1, 1));
		neighborCoords.Add(new IntVec2( 1, 0));
		neighborCoords.Add(new IntVec2( 1,-1));
		neighborCoords.Add(new IntVec2( 0,-1));
		neighborCoords.Add(new IntVec2(-1,-1));
		neighborCoords.Add(new IntVec2(-1, 0));
		neighborCoords.Add(new IntVec2(-1, 1));
	}

	public void SetVoxelOuter(IntVec3 pos, byte material, bool replaceAll) {
		pos.y = (pos.y<0) ? 0 : pos.y ;
		pos.y = (pos.y>=height) ? height-1 : pos.y;

        // find out which container we are addressing 
 		IntVec3 local;
		// Y is clamped again inside GetVoxelContainer, and x and z may point one container away. A
		// missing neighbor makes the write a no-op.
		VoxelContainer container = GetVoxelContainer( pos, out local );

        // and if the container exists
        if (container != null) {
            // either replace an existing voxel, or only fill an empty one.
            if (replaceAll) {
                container.rawVoxels[PosToIndex(local)] = material;
            } else {
                int i = PosToIndex(local);
                // Without replaceAll, only empty cells are filled and existing material is kept.
                if (container.rawVoxels[i] == 0) {
                    container.rawVoxels[i] = material;
                }
            }
        }
	}

    public void ReplaceVoxelOuter(IntVec3 pos, byte material, byte[] replaceTypes) {
        // find out which container we are addressing 
        IntVec3 local;
        VoxelContainer container = GetVoxelContainer( pos, out local );

        // and if the container exists
        if (container != null) {
            int i = PosToIndex( local );
            byte voxelType = container.rawVoxels[i];

            // Loop through all the types to replace. If we find one that is a match, we replace it and return.
            for ( int a = 0; a < replaceTypes.Length; a++ ) {
                // Only the first match matters, since one voxel has one type. An empty
                // replaceTypes array leaves the voxel unchanged.
                if( voxelType == replaceTypes[ a ] ) {
                    container.rawVoxels[ i ] = material;
                    return;
                }                
            }
        }
    }

    /// <summary>
    /// Each of x and z picks an offset of -1, 0 or +1 containers. Example with width 16: pos (-1,
    /// 5, 20) gives offsets (-1, +1), so it returns eightNeighbors[7] with local (15, 5, 4). It can
    /// return null when that slot is empty, and it only shifts by one container.
    /// </summary>
    public VoxelContainer GetVoxelContainer(IntVec3 pos, out IntVec3 local) {
        local = new IntVec3(pos);

        // Clamp height
        if(local.y<0) {
            local.y = 0;
        }
        if(local.y>=height) {
            local.y = height-1;
        }

        int offsetX = 0;
        int offsetZ = 0;

        if( local.x<0) {
            offsetX = -1;
        }
        if( local.z<0) {
            offsetZ = -1;
        }

        if( local.x>=width) {
            offsetX = 1;
        }
        if( local.z>=width) {
            offsetZ = 1;
        }

        // calculate local position from container as origin
        local.x -= offsetX*width;
        local.z -= offsetZ*width;
        if(offsetX == 0 && offsetZ == 0) {
            return this;
        }
        if(offsetX == 0 && offsetZ == 1) {
            return eightNeighbors[0];
        }
        if(offsetX == 1 && offsetZ == 1) {
            return eightNeighbors[1];
        }
        if(offsetX == 1 && offsetZ == 0) {
            return eightNeighbors[2];
        }
        if(offsetX == 1 && offsetZ == -1) {
            return eightNeighbors[3];
        }
        if(offsetX == 0 && offsetZ == -1) {
            return eightNeighbors[4];
        }
        if(offsetX == -1 && offsetZ == -1) {
            return eightNeighbors[5];
        }
        if(offsetX == -1 && offsetZ == 0) {
            return eightNeighbors[6];
        }
        if(offsetX == -1 && offsetZ == 1) {
            return eightNeighbors[7];
        }
        return null;
    }

	public void SetVoxelClamped( IntVec3 pos, byte material ) {
		// Out-of-range positions are ignored rather than clamped.
		if (IsPosInBounds( pos )) {
			rawVoxels [PosToIndex (pos)] = material;
		}
	}

	/// <summary>
	/// Unchecked. The position must lie inside this container.
	/// </summary>
	public void SetVoxel(IntVec3 pos, byte material) {
		int i = PosToIndex(pos);
		rawVoxels[i] = material;
	}

	public byte GetVoxel(IntVec3 pos) {
		return rawVoxels [PosToIndex (pos)];
	}

	public byte GetVoxelClamped(IntVec3 pos) {
		// Each axis snaps to the nearest edge. With width 16, x = -3 reads x = 0 and x = 20 reads
		// x = 15.
		pos.x = (pos.x < 0) ? 0 : (pos.x >= width) ? width - 1 : pos.x;
		pos.y = (pos.y < 0) ? 0 : (pos.y >= height) ? height - 1 : pos.y;
		pos.z = (pos.z < 0) ? 0 : (pos.z >= width) ? width - 1 : pos.z;
		return rawVoxels[PosToIndex(pos)];
	}

	/// <summary>
	/// X is tested first, so an x outside the range is resolved in the west or east neighbor before
	/// y or z are looked at. A missing neighbor reads as empty (0).
	/// </summary>
	public byte GetVoxelOuterFour(IntVec3 coord) {
		if (coord.x < 0) {
			// west
			if (fourNeighbors [3] == null) {
				return 0;
			}
			// Wraps into the neighbor. With width 16, x = -1 becomes x = 15 in the west container.
			coord.x = width + coord.x;
			return fourNeighbors [3].rawVoxels [PosToIndex (coord)];
		} 
		if (coord.x >= width) {
			// east
			if (fourNeighbors [1] == null) {
				return 0;
			}
			coord.x = coord.x - width;
			return fourNeighbors [1].rawVoxels [PosToIndex (coord)];
		}

		// avoid out of bounds y
		if( coord.y < 0 || coord.y >= height ) {
			return 0;
		}

		if (coord.z < 0) {
			// south
			if (fourNeighbors [2] == null) {
				return 0;
			}
			coord.z = width + coord.z;
			return fourNeighbors [2].rawVoxels [PosToIndex (coord)];
		} 
		if (coord.z >= width) {
			// north
			if (fourNeighbors [0] == null) {
				return 0;
			}
			coord.z = coord.z - width;
			return fourNeighbors [0].rawVoxels [PosToIndex (coord)];
		}
			
		return rawVoxels[PosToIndex(coord)];
	}

	public bool IsPosInBounds( IntVec3 pos ) {
		return (pos.x >= 0 && pos.x < width &&
			pos.y >= 0 && pos.y < height &&
			pos.z >= 0 && pos.z < width);
	}

	public void GetNeighborMaterials(IntVec3 pos, ref byte[] neighbors) {
		// The result order is -x, +x, -y, +y, -z, +z. The caller's array needs at least six
		// entries.
		coord[0].Set(pos.x-1, pos.y, pos.z);
		coord[1].Set(pos.x+1, pos.y, pos.z);
		coord[2].Set(pos.x, pos.y-1, pos.z);
		coord[3].Set(pos.x, pos.y+1, pos.z);
		coord[4].Set(pos.x, pos.y, pos.z-1);
		coord[5].Set(pos.x, pos.y, pos.z+1);

		neighbors[0] = GetVoxelOuterFour(coord[0]);
		neighbors[1] = GetVoxelOuterFour(coord[1]);
		neighbors[2] = GetVoxelOuterFour(coord[2]);
		neighbors[3] = GetVoxelOuterFour(coord[3]);
		neighbors[4] = GetVoxelOuterFour(coord[4]);
		neighbors[5] = GetVoxelOuterFour(coord[5]);
	}

	public void GetNeighborMaterialsClamped(IntVec3 pos, ref byte[] neighbors) {
		coord[0].Set(pos.x-1, pos.y, pos.z);
		coord[1].Set(pos.x+1, pos.y, pos.z);
		coord[2].Set(pos.x, pos.y-1, pos.z);
		coord[3].Set(pos.x, pos.y+1, pos.z);
		coord[4].Set(pos.x, pos.y, pos.z-1);
		coord[5].Set(pos.x, pos.y, pos.z+1);
		// Only the axis that moved is clamped, so at an edge the neighbor slot reads the voxel
		// itself. For example, at x = 0, neighbors[0] is the center voxel.
		coord[0].x = (coord[0].x < 0)     ? 0 : coord[0].x;
		coord[1].x = (coord[1].x > width-1)   ? width-1 : coord[1].x;
		coord[2].y = (coord[2].y < 0)      ? 0 : coord[2].y;
		coord[3].y = (coord[3].y > height-1)    ? height-1 : coord[3].y;
		coord[4].z = (coord[4].z < 0)      ? 0 : coord[4].z;
		coord[5].z = (coord[5].z > width-1)    ? width-1 : coord[5].z;

		neighbors[0] = rawVoxels[PosToIndex(coord[0])];
		neighbors[1] = rawVoxels[PosToIndex(coord[1])];
		neighbors[2] = rawVoxels[PosToIndex(coord[2])];
		neighbors[3] = rawVoxels[PosToIndex(coord[3])];
		neighbors[4] = rawVoxels[PosToIndex(coord[4])];
		neighbors[5] = rawVoxels[PosToIndex(coord[5])];
	}

	public int PosToIndex(IntVec3 pos) {
		return pos.x + pos.y*width + pos.z*widthTimesHeight;
	}

	/// <summary>
	/// Inverse of PosToIndex. With width 16 and height 32, the plane size is 512. For idx 1000: z =
	/// 1, the remainder 488 gives y = 30 and x = 8, and 8 + 30*16 + 512 = 1000.
	/// </summary>
	public IntVec3 IndexToPos(int idx) {
		IntVec3 pos = new IntVec3();
		pos.z = idx/widthTimesHeight;
		idx -= pos.z*widthTimesHeight;

		pos.y = idx/width;
		pos.x = idx%width;
		return pos;
	}

	public void InitializeSurfaceBlockState() {
		// Runs only once. Later changes go through EditVoxel instead.
		if( surfaceStateInitialized ) {
			return;
		}
		surfaceStateInitialized = true;

		IntVec3 c = new IntVec3();
		int idx = 0;
		// The z, y, x nesting follows the memory order, so the running idx equals PosToIndex(c)
		// without recomputing it.
		for( c.z = 0; c.z < width; c.z++)
		{
			for( c.y = 0; c.y < height; c.y++) 
			{
				for( c.x = 0; c.x < width; c.x++) 
				{
					onSurface[idx] = CalcIfOnSurface( c, idx );
					idx++;
				}
			}
		}
	}

	/// <summary>
	/// A solid voxel is on the surface if it is on the top or bottom layer, or if any face neighbor
	/// is empty. Faces across x or z borders are read from the four face neighbors. A missing
	/// neighbor does not count as exposure.
	/// </summary>
	private bool CalcIfOnSurface(IntVec3 c, int idx) {
		if (rawVoxels [idx] == 0) {
			return false;
		}


		if( c.y==0 || c.y==height-1 ) {
			return true;
		}
		
		// check y+1 and y-1 in this chunk
		if(rawVoxels[c.x+(c.y-1)*width+c.z*widthTimesHeight]==0) {
			return true;
		}
		if(rawVoxels[c.x+(c.y+1)*width+c.z*widthTimesHeight]==0) {
			return true;
		}

		// check x+1 and x-1 in this chunk
		if(c.x>0 && rawVoxels[(c.x-1)+c.y*width+c.z*widthTimesHeight]==0) {
			return true;
		}
		if(c.x<width-1 && rawVoxels[(c.x+1)+c.y*width+c.z*widthTimesHeight]==0) {
			return true;
		}

		// check z+1 and z-1 in this chunk
		if(c.z>0 && rawVoxels[c.x+c.y*width+(c.z-1)*widthTimesHeight]==0) {
			return true;
		}
		if(c.z<width-1 && rawVoxels[c.x+c.y*width+(c.z+1)*widthTimesHeight]==0) {
			return true;
		}

		// check x-1 over border
		if(c.x==0 && fourNeighbors[3]!=null
			&& fourNeighbors[3].rawVoxels[(width-1)+c.y*width+c.z*widthTimesHeight]==0) {
			return true;
		}

		// check x+1 over border
		if(c.x==width-1 && fourNeighbors[1]!=null
			&& fourNeighbors[1].rawVoxels[0+c.y*width+c.z*widthTimesHeight]==0) {
			return true;
		}

		// check z-1 over border
		if(c.z==0 && fourNeighbors[2]!=null
			&& fourNeighbors[2].rawVoxels[c.x+c.y*width+(width-1)*widthTimesHeight]==0) {
			return true;
		}

		// check z+1 over border
		if(c.z==width-1 && fourNeighbors[0]!=null
			&& fourNeighbors[0].rawVoxels[c.x+c.y*width]==0) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Unlike GetVoxelOuterFour, missing neighbors and out-of-range y report true, which is treated
	/// as exposed.
	/// </summary>
	public bool GetVoxelSurfaceOuterFour(IntVec3 c) {
		if (c.x < 0) {
			// west
			if (fourNeighbors [3] == null) {
				return true;
			}
			c.x = width + c.x;
			return fourNeighbors [3].onSurface [PosToIndex (c)];
		} 
		if (c.x >= width) {
			// east
			if (fourNeighbors [1] == null) {
				return true;
			}
			c.x = c.x - width;
			return fourNeighbors [1].onSurface[PosToIndex (c)];
		}

		// avoid out of bounds y
		if( c.y < 0 || c.y >= height ) {
			return true;
		}

		if (c.z < 0) {
			// south
			if (fourNeighbors [2] == null) {
				return true;
			}
			c.z = width + c.z;
			return fourNeighbors [2].onSurface[PosToIndex (c)];
		} 
		if (c.z >= width) {
			// north
			if (fourNeighbors [0] == null) {
				return true;
			}
			c.z = c.z - width;
			return fourNeighbors [0].onSurface[PosToIndex (c)];
		}

		return onSurface [PosToIndex (c)];
	}


	/// <summary>
	/// Clamps x and z into [-width+1, 2*width-1] so that the one-container shift in
	/// GetVoxelContainer yields a valid local index. With width 16, x = -20 becomes -15, which is
	/// local x 1 in the west container.
	/// </summary>
	public byte GetVoxelOuterEight(IntVec3 pos) {
		pos.y = (pos.y<0) ? 0 : pos.y;
		pos.y = (pos.y>=height) ? height-1 : pos.y;
		pos.x = (pos.x<=-width) ? -width+1 : pos.x;
		pos.x = (pos.x>=2*width) ? 2*width-1 : pos.x;
		pos.z = (pos.z<=-width) ? -width+1 : pos.z;
		pos.z = (pos.z>=2*width) ? 2*width-1 : pos.z;
		IntVec3 local;
		VoxelContainer container = GetVoxelContainer(pos, out local);
		if (container != null) {
			return container.rawVoxels[PosToIndex(local)];
		}
		return 0;
	}

	/// <summary>
	/// No x or z clamping here, so the position must be within one container of this one.
	/// </summary>
	public bool GetVoxelSurfaceOuterEight(IntVec3 pos) {
		IntVec3 local;
		VoxelContainer container = GetVoxelContainer(pos, out local);
		if (container != null) {
			return container.onSurface[PosToIndex(local)];
		}
		return false;
	}

	/// <summary>
	/// True for a solid voxel whose upper neighbor is empty, or that sits on the top layer. Because
	/// y is clamped first, a y above height tests the top layer.
	/// </summary>
	public bool GetVoxelTopOuterEight(IntVec3 pos) {
		IntVec3 local;
		VoxelContainer container = GetVoxelContainer(pos, out local);
		if (container != null) {
            if (container.rawVoxels[PosToIndex(local)] > 0) {
                local.y++;
                if (local.y >= height) {
                    return true;
                }
                return container.rawVoxels[PosToIndex(local)] == 0;
            }
		}
		return false;
	}

	/// <summary>
	/// True for a solid voxel with an empty voxel directly below it in the same container. When the
	/// lowered y is 0 or less, the result is false.
	/// </summary>
	public bool GetVoxelUnderOuterEight(IntVec3 pos) {
		IntVec3 local;
		VoxelContainer container = GetVoxelContainer(pos, out local);
		if (container != null) {
            if (container.rawVoxels[PosToIndex(local)] > 0) {
                local.y--;
                if (local.y <= 0) {
                    return false;
                }
                return (container.rawVoxels[PosToIndex(local)] == 0);
            }
		}
		return false;
	}

	/// <summary>
	/// No bounds or neighbor handling. The position must be inside this container.
	/// </summary>
	public bool IsSurfaceBlockInnerFast(IntVec3 c) {
		return onSurface [PosToIndex (c)];
	}


	/// <summary>
	/// The box is in local coordinates with exclusive max edges and must lie inside this container.
	/// Matches are appended, since the list is not cleared.
	/// </summary>
	public void GetSurfaceCollidersInAABB( IntAABB box, IntVec3 world_offset, ref List<ColliderToAdd> colliders_to_add ) {
		IntVec3 local = new IntVec3();
		for (local.x=box.minX;local.x<box.maxX;++ local.x)
		{
			for (local.y=box.minY; local.y<box.maxY; ++ local.y)
			{
				for (local.z=box.minZ; local.z<box.maxZ; ++ local.z)
				{
					int idx = PosToIndex (local);
					if (onSurface [idx]) {
						ColliderToAdd collider = new ColliderToAdd ();
						collider.voxels = this;
						collider.voxelIndex = idx;
						collider.worldCoord = local + world_offset;
						colliders_to_add.Add ( collider );
					}
				} 
			}
		}
	}

	/// <summary>
	/// Changing one voxel can expose or cover its six face neighbors, so each is recomputed. The
	/// shared field n is reused as scratch.
	/// </summary>
	private void UpdateNeighborsOnSurfaceState( IntVec3 c ) {
		n = c;
		n.x++;
		UpdateOnSurfaceStateOuter (n);
		n = c;
		n.x--;
		UpdateOnSurfaceStateOuter (n);
		n = c;
		n.y++;
		UpdateOnSurfaceStateOuter (n);
		n = c;
		n.y--;
		UpdateOnSurfaceStateOuter (n);
		n = c;
		n.z++;
		UpdateOnSurfaceStateOuter (n);
		n = c;
		n.z--;
		UpdateOnSurfaceStateOuter (n);
	}

	private void UpdateIfOnSurfaceInner(IntVec3 c, int idx) {
		onSurface[idx] = CalcIfOnSurface(c, idx);
	}


	/// <summary>
	/// Applies the same routing as GetVoxelOuterFour. Positions in a missing neighbor or outside
	/// the y range are skipped, and the recalculation runs inside the owning container.
	/// </summary>
	private void UpdateOnSurfaceStateOuter(IntVec3 c) {
		if (c.x < 0) {
			// west
			if (fourNeighbors [3] == null) {
				return;
			}
			c.x = width + c.x;
			fourNeighbors [3].UpdateIfOnSurfaceInner ( c, PosToIndex(c) );
			return;
		} 
		if (c.x >= width) {
			// east
			if (fourNeighbors [1] == null) {
				return;
			}
			c.x = c.x - width;
			fourNeighbors [1].UpdateIfOnSurfaceInner ( c, PosToIndex(c) );
			return;
		}

		// avoid out of bounds y
		if( c.y < 0 || c.y >= height ) {
			return;
		}

		if (c.z < 0) {
			// south
			if (fourNeighbors [2] == null) {
				return;
			}
			c.z = width + c.z;
			fourNeighbors [2].UpdateIfOnSurfaceInner ( c, PosToIndex(c) );
			return;
		} 
		if (c.z >= width) {
			// north
			if (fourNeighbors [0] == null) {
				return;
			}
			c.z = c.z - width;
			fourNeighbors [0].UpdateIfOnSurfaceInner ( c, PosToIndex(c) );
			return;
		}

		int idx = PosToIndex (c);
		UpdateIfOnSurfaceInner (c, idx);
	}

	// Returns the old voxel value.
	public byte EditVoxel( IntVec3 pos, byte new_mat ) {
		// Inline PosToIndex with no bounds check. The position must be inside this container.
		int i = pos.x+pos.y*width+pos.z*widthTimesHeight;
		byte old_mat = rawVoxels[i];
		rawVoxels[i] = new_mat;

		// update on-surface state
		onSurface[i] = CalcIfOnSurface(pos, i);
		UpdateNeighborsOnSurfaceState(pos);

		return old_mat;
	}
}
