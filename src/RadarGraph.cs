/*
 * Draws a six-stat radar chart for a BaseMigy as a generated mesh. Start spawns an axis bar per
 * stat from the AxisBar prefab at 60-degree steps and keys the bars by stat name. Assigning a
 * non-null Migy places each axis marker at the stat level over 99, collects the centre and marker
 * positions, and rebuilds a triangle-fan mesh on a child object. Migy must be set after Start,
 * since GetVerts looks the axes up by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class RadarGraph : RenderQueueModifier
{
		public Transform AxisBar;
		public Material ChartMaterial = null;
		public Material ChartMaterialPlus = null;
	
		public List<BaseCard>		AcceptCards = new List<BaseCard>();
	
		int AxisNum = 6;
		Dictionary<string, GraphAxis> axisdict = new Dictionary<string, GraphAxis>();
	
		private BaseMigy migy;
	public BaseMigy Migy {
		set {
			migy = value;
			if (migy != null)
				showGraph(GetVerts(), ChartMaterial, 0f);
		}
	}
	
	GraphAxis GetNewAxis(int rotoAngle, string txt)
		{
				Transform axisBar = (Transform)Instantiate(AxisBar, transform.position, Quaternion.identity);
				GraphAxis grpAxis = axisBar.gameObject.GetComponent<GraphAxis>();
		
				Vector3 angles = axisBar.eulerAngles;
				angles.z = rotoAngle;
				axisBar.eulerAngles = angles;
	
				// Text
				angles = grpAxis.Text.transform.eulerAngles;
				angles.z = 0;
				grpAxis.Text.transform.eulerAngles = angles;
		
				TextMesh text = grpAxis.Text;
				Vector3 pos = text.transform.position;
				// The label keeps a zero z rotation so it stays upright. It is nudged sideways by
				// a sixth of its rendered width plus 0.01: left for angles between 0 and 180,
				// right above 180, and not at all at 0 or 180.
				if (rotoAngle < 180 && rotoAngle != 0)
				{
						pos.x -= text.renderer.bounds.size.x / 6f + 0.01f;
				}
				else if (rotoAngle > 180)
				{
						pos.x += text.renderer.bounds.size.x / 6f + 0.01f;
				}
		
				text.transform.position = pos;
				text.text = txt;
	
				axisBar.name = txt + "Axis";
				axisBar.parent = transform;
				axisBar.localScale = Vector3.one;
		
				return grpAxis;
		}
	
		// Use this for initialization
		void Start ()
		{
				axisdict.Add("STR", GetNewAxis(0, "STR"));
				axisdict.Add("LUK", GetNewAxis(60, "LUK"));
				axisdict.Add("INT", GetNewAxis(120, "INT"));
				axisdict.Add("DEX", GetNewAxis(180, "DEX"));
				axisdict.Add("AGI", GetNewAxis(240, "AGI"));
				axisdict.Add("VIT", GetNewAxis(300, "VIT"));
		}
	
		Vector3[] GetVerts()
		{
				// 99f forces float division, so level 50 gives about 0.505 rather than 0.
				axisdict["STR"].SetMarkerPosition(migy.str_lv / 99f);
				axisdict["VIT"].SetMarkerPosition(migy.vit_lv / 99f);
				axisdict["AGI"].SetMarkerPosition(migy.agi_lv / 99f);
				axisdict["DEX"].SetMarkerPosition(migy.dex_lv / 99f);
				axisdict["INT"].SetMarkerPosition(migy._int_lv / 99f);
				axisdict["LUK"].SetMarkerPosition(migy.luk_lv / 99f);
		
				
				List<Vector3> verts = new List<Vector3>();
				// Add Center
				verts.Add(transform.position);
		
				// The fan below assumes the markers arrive in insertion order STR, LUK, INT, DEX,
				// AGI, VIT, so consecutive vertices are neighbouring axes. With the centre this
				// gives 7 vertices.
				foreach (GraphAxis axis in axisdict.Values)
				{
						verts.Add(axis.Marker.position);
				}
		
				// covert
				Vector3[] vertsArray = new Vector3[verts.Count];
				for (int i=0; i<verts.Count; i++)
						vertsArray[i] = verts[i]; 
		
				return vertsArray;
		}
	
		GameObject chart;
	
		void showGraph(Vector3[] verts, Material mat, float zvalue)
		{
				// Removing the previous chart keeps a single mesh after each assignment.
				if (chart != null)
						DestroyObject(chart);
		
				chart = new GameObject("Status");
				chart.layer = gameObject.layer;
				chart.transform.parent = gameObject.transform;
		
				Vector3 pos = chart.transform.localPosition;
				pos.z = zvalue;
				chart.transform.localPosition = pos;
		
				chart.AddComponent<MeshFilter>();
				chart.AddComponent<MeshRenderer>();
				chart.renderer.material = mat;
		
				// Create MESH
				Mesh msh = new Mesh();
				
				// set the verts
				msh.vertices = verts;
				// set the UV
				Vector2[] uvs = new Vector2[msh.vertices.Length];
		
				for (int i=0; i<uvs.Length; i++) {
						uvs[i] = new Vector2(msh.vertices[i].x, msh.vertices[i].z);
				}
		
				msh.uv = uvs;
		
				// set the triangles
				int[] tris = new int[AxisNum * 3];
		
				int a = 1;
				int b = 2;
				int c = a;
				// With six axes this writes the triangles (0,2,1), (0,3,2), (0,4,3), (0,5,4) and
				// (0,6,5). a ends at 6, so the closing triangle below becomes (0,1,6).
				for (int i=0; i<(AxisNum-1) * 3; i+=3){
						tris[i] 	= 0;
						tris[i+1] 	= b;
						tris[i+2] 	= a;
				
						a++;b++;
				}
		
				tris[AxisNum * 3 - 3] 	= 0;
				tris[AxisNum * 3 - 1] 	= a;
				tris[AxisNum * 3 - 2] 	= c;
		
				msh.triangles = tris;
				msh.RecalculateNormals();
		
				chart.GetComponent<MeshFilter>().mesh = msh;
		}
}
