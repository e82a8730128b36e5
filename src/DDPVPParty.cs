/*
 * Holds a PvP party: the pivot transforms for placing characters, a team flag, and the list of
 * player characters added to it.
 */
using UnityEngine;
using System.Collections.Generic;

public class FellowData
{
    public string			name;
    public Texture			icon;
    public bool			    bDummy;
}


public class DDPVPParty : MonoBehaviour
{
    public Transform[]				        m_CharacterPivot				= new Transform[6];
    private PvPTeam			                m_TeamFlag						= PvPTeam.Team_Max;
    private List<DDPlayerCharacter>	        m_CharacterList					= new List<DDPlayerCharacter>();
    /// <summary>
    /// Characters are appended in call order, and a character added twice appears twice.
    /// </summary>
    public void AddCharacter(int iPivotNumber, DDPlayerCharacter character)
    {
        m_CharacterList.Add(character);
    }
}
