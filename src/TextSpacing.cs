/*
 * Mesh effect that spreads UI text characters apart horizontally: each character after the first
 * moves right by _textSpacing times its position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/TextSpacing")]
public class TextSpacing : BaseMeshEffect
{
	public float _textSpacing=1f;
	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive() || vh.currentVertCount == 0)
		{
			return;
		}

		List<UIVertex> vertexList = new List<UIVertex>();
		vh.GetUIVertexStream(vertexList);
		int count = vh.currentIndexCount;
		// Six stream vertices per character quad, so i/6 is the character number and starting at 6
		// leaves character 0 in place. Spacing 2, i=13: character 2 moves 4 units and is written
		// to vertex 2*4+1=9.
		for (int i = 6; i < count; i++)
		{  
			var vertex =vertexList[i];  
			vertex.position += new Vector3(_textSpacing * (i / 6), 0 ,0);  
			vertexList[i] = vertex;  
			if (i % 6 <= 2)  
			{  
				vh.SetUIVertex(vertex, i / 6 * 4 + i % 6);  
			}  
			// Stream slot 4 is written back as quad vertex n*4+3; slots 3 and 5 are not written
			// back.
			if (i % 6 == 4)  
			{  
				vh.SetUIVertex(vertex, i / 6 * 4 + i % 6 - 1);  
			}  
		}
	}
}
