/*
 * A transfer cell that joins two transport/colour pairs. SetData sets both dot sprites and encodes
 * each pair as a number, and it hides the two start markers. Render shows the marker for a pair.
 * GetStart and RenderReset pick a marker by comparing against num1, and any other value falls to
 * the second marker. GetMatchCount and IsHasPass read which markers are active.
 */
using UnityEngine;
using PriveLio;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class Transfer : BMRecycler {
	public GameObject dot;
	public tk2dSprite dot1;
	public tk2dSprite dot1BG;
	public tk2dSprite dot2;
	public tk2dSprite dot2BG;
	
	public tk2dSprite start1;
	public tk2dSprite start1Pattern;
	public tk2dSprite start2;
	public tk2dSprite start2Pattern;
	
	public Hexagon.TRANSPORT transport1;
	public Hexagon.TRANSPORT transport2;
	
	public int colorIndex1;
	public int colorIndex2;
	/// <summary>
	/// Stays -1 until SetData encodes a pair.
	/// </summary>
	public int num1=-1;
	public int num2=-1;
	
	public void SetData(Hexagon.TRANSPORT _transport1, int _colorIndex1, Hexagon.TRANSPORT _transport2, int _colorIndex2) {
		transport1 = _transport1;
		transport2 = _transport2;
		colorIndex1 = _colorIndex1;
		colorIndex2 = _colorIndex2;
		// The code is (transport-1)*10 + colorIndex. For example, transport 2 with colour 3 gives
		// 13. Pairs stay distinct only while colorIndex is below 10.
		num1=(((int)_transport1)-1)*10+colorIndex1;
		num2=(((int)transport2)-1)*10+colorIndex2;
		
		string bgSpritePost = "icon_bg" + CommonFunc.GetSpritePostFixByColorIndex(transport1, colorIndex1);
		dot1BG.spriteName = bgSpritePost;
		// The sprite name is the lowercased transport name plus the one-based colour number.
		dot1.spriteName = transport1.ToString().ToLower()+"_"+(colorIndex1+1);

		bgSpritePost = "icon_bg" + CommonFunc.GetSpritePostFixByColorIndex(transport2, colorIndex2);
		dot2BG.spriteName = bgSpritePost;
		dot2.spriteName = transport2.ToString().ToLower()+"_"+(colorIndex2+1);

		start1.gameObject.SetActive(false);
		start2.gameObject.SetActive(false);
	}
	
	public void Render(int _transportIndex, int _colorIndex) {
		// _transportIndex is zero-based, so this matches the SetData code. The +1 below converts
		// it back to a TRANSPORT value.
		int num=_transportIndex*10+_colorIndex;
		
		tk2dSprite s, p;
		if(num==num1) {
			s = start1;
			p= start1Pattern;
		}
		else {
			s = start2;
			p = start2Pattern;
		}
		s.color = ConstData.GetColor((Hexagon.TRANSPORT) (_transportIndex + 1), _colorIndex);
		p.spriteName = "pipe_line_start" + CommonFunc.GetSpritePostFix((Hexagon.TRANSPORT) (_transportIndex + 1));
		s.gameObject.SetActive(true);
	}
	
	public GameObject GetStart(int num)
	{
		if(num==num1)
		{
			return start1.gameObject;
		}
		else
		{
			return start2.gameObject;
		}
	}

	public void RenderReset(int num) {
		if(num==num1)
		{
			start1.gameObject.SetActive(false);
		}
		else
		{
			start2.gameObject.SetActive(false);
		}
	}
	
	public void RenderResetAll() {
		start1.gameObject.SetActive(false);
		start2.gameObject.SetActive(false);
	}
	
	public bool IsNum(int num)
	{
		if(num==num1 || num==num2) return true;
		return false;
	}
	
	public int GetMatchCount()
	{
		int c=0;
		if(start1.gameObject.activeSelf)
		{
			c++;
		}
		if(start2.gameObject.activeSelf)
		{
			c++;
		}
		return c;
	}

	/// <summary>
	/// Unlike the methods above, a number matching neither pair gives false here.
	/// </summary>
	public bool IsHasPass(int num) {
		if(num==num1)
		{
			return start1.gameObject.activeSelf;
		}
		else if(num==num2)
		{
			return start2.gameObject.activeSelf;
		}
		return false;
	}
}
