using UnityEngine;

// DDPlayerShader: switches every renderer of a character, pet or
// monster between the shader it is drawn with in battle and the ones the lobby UI views use.
public class DDPlayerShader
{
	static DDPlayerShader st_Self;

	public static DDPlayerShader self
	{
		get
		{
			if (st_Self == null)
			{
				st_Self = new DDPlayerShader();
			}
			return st_Self;
		}
	}

	public string m_strBattleShader = "DD/Character_Battle";
	public string[] m_strUIShader = { "DD/Character_UI" };

	public void setBattleShader(GameObject obj)
	{
		_SetShader(obj, Shader.Find(m_strBattleShader));
	}

	public void setUIShader(int iIndex, GameObject obj)
	{
		_SetShader(obj, Shader.Find(m_strUIShader[iIndex]));
	}

	void _SetShader(GameObject obj, Shader shader)
	{
		Renderer[] renderers = obj.GetComponentsInChildren<Renderer>(true);
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].material.shader = shader;
		}
	}
}
