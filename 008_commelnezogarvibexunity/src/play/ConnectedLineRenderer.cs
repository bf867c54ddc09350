/*
 * Draws each requested line as a cylinder mesh stretched between two game objects and keeps it
 * attached to them as they move. DrawLine builds a parent "ring" under this object with one mesh
 * child and records it in _lineInfos. Update then re-poses every ring each frame from its two
 * endpoint transforms. ClearAllLines destroys the rings and disables the component so Update stops
 * running; DrawLine turns it back on.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using com.melnezo.garvibex.core.share;

namespace com.melnezo.garvibex.unity.play
{
	public class ConnectedLineRenderer :
		MonoBehaviour
	{
		/// <summary>
		/// Each entry owns its Ring game object, which ClearAllLines destroys; P0 and P1 are only
		/// read.
		/// </summary>
		private readonly List<LineInfo> _lineInfos = new List<LineInfo>();

		public float Radius = 0.05f;
		public Mesh CylinderMesh;
		public Material LineMaterial;

		private void OnDestroy()
		{
			ClearAllLines();
		}

		private void Update()
		{
			for (var i = 0; i < _lineInfos.Count; i++)
			{
				var lineInfo = _lineInfos[i];
				var ring = lineInfo.Ring;

				ring.position = lineInfo.P0.position;
				// Half the distance is used because the child cylinder sits one unit up; with a
				// mesh spanning -1..1 on Y it covers 0..2, so endpoints 4 apart give a Y scale of
				// 2.
				var _distance = 0.5f * Vector3.Distance(lineInfo.P0.position, lineInfo.P1.position);
				ring.localScale = new Vector3(ring.localScale.x, _distance, ring.localScale.z);
				ring.LookAt(lineInfo.P1, Vector3.up);
				// LookAt aims local Z at P1, and a 90° turn about X carries local Y onto that
				// axis, so the cylinder runs from P0 toward P1.
				ring.rotation *= Quaternion.Euler(90, 0, 0);
			}
		}

		public void ClearAllLines()
		{
			try
			{
				this.enabled = false;
				foreach (var lineInfo in _lineInfos)
				{
					NGUITools.Destroy(lineInfo.Ring.gameObject);
				}
				_lineInfos.Clear();
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex, null);
			}
		}

		public void DrawLine(GameObject p0, GameObject p1)
		{
			try
			{
				var ringGO = new GameObject();
				ringGO.transform.parent = this.gameObject.transform;

				var cylinderChild = new GameObject();
				cylinderChild.transform.parent = ringGO.transform;
				// The offset puts the mesh's base at the ring's origin, so scaling the ring grows
				// the cylinder from P0 only.
				cylinderChild.transform.localPosition = new Vector3(0, 1, 0);
				cylinderChild.transform.localScale = new Vector3(Radius, 1, Radius);

				var meshFilter = cylinderChild.AddComponent<MeshFilter>();
				meshFilter.mesh = CylinderMesh;

				var meshRenderer = cylinderChild.AddComponent<MeshRenderer>();
				meshRenderer.material = LineMaterial;

				_lineInfos.Add(new LineInfo { Ring = ringGO.transform, P0 = p0.transform, P1 = p1.transform });

				this.enabled = true;
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex, null);
			}
		}

		private class LineInfo
		{
			public Transform Ring;
			public Transform P0;
			public Transform P1;
		}
	}
}
