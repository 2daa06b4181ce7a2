using UnityEngine;

/// <summary>
/// задание главы на карте: уровень, текст, галка выполнения
/// </summary>
public class PanelMission : MonoBehaviour
{
	[SerializeField]
	TextMesh label;
	[SerializeField]
	SpriteRenderer tick;

	public void StartEx(ImportedChapter _mission)
	{
		label.text=_mission.level+". "+Loc.GetString("MISSION_"+_mission.id);
		// The tick shows once IsDialog has stored the mission id as done.
		tick.enabled=Reg.Missions.IndexOf(_mission.id)!=-1;
	}
}
