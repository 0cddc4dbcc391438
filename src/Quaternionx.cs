/*
 * Builds a 4x4 rotation matrix with no translation from a quaternion.
 */
using UnityEngine;

public class Quaternionx {

	public static Matrix4x4 QuaternionToMatrix4x4(Quaternion quat) {
	
		Matrix4x4 A;
		
		A = new Matrix4x4();
		// Single-index Matrix4x4 access is column-major, so A[1] is row 1, column 0; the formula
		// assumes a unit quaternion.
		A[0] = 1 - 2*(quat.y*quat.y+quat.z*quat.z);
		A[1] = 2*(quat.x*quat.y+quat.z*quat.w);
		A[2] = 2*(quat.x*quat.z-quat.y*quat.w);
		A[3] = 0;
		A[4] = 2*(quat.x*quat.y-quat.z*quat.w);
		A[5] = 1 - 2*(quat.x*quat.x+quat.z*quat.z);
		A[6] = 2*(quat.y*quat.z+quat.x*quat.w);
		A[7] = 0;
		A[8] = 2*(quat.x*quat.z+quat.y*quat.w);
		A[9] = 2*(quat.y*quat.z-quat.x*quat.w);
		A[10]= 1 - 2*(quat.x*quat.x+quat.y*quat.y);
		A[11] = 0;
		A[12] = 0;
		A[13] = 0;
		A[14] = 0;
		A[15] = 1;
		
		
		return A;
	}

}
