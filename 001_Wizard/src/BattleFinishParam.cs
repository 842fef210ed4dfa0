/*
 * Request fields for a finished battle: class, turn total, and both sides' evolution counts.
 */
using UnityEngine;
using LitJson;


public class BattleFinishParam : Wizard.BaseParam
{
	public int class_id;
	public int total_turn;
	public int evolve_count;
	public int enemy_evolve_count;
}
