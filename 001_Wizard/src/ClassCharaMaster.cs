/*
 * Holds class character master data in two shapes: flat fields on ClassCharaMaster itself and a
 * list of ClassCharaDetail rows with the same fields. Every value is a string, so lv and life need
 * parsing before numeric use.
 */
using System.Collections.Generic;

/// <summary>
/// ClassCharaMaster
/// </summary>
public class ClassCharaMaster : HeaderData
{
	/// <summary>
	/// Has no initializer, so it stays null until assigned.
	/// </summary>
	public List<ClassCharaDetail> data;

	public string class_chara_id;
	public string class_chara_name;
	public string description;
	public string path;
	public string clan;
	public string char_type;
	public string atk_type;
	public string evo_name;
	public string evo_description;
	public string lv;
	public string life;
	public string create_time;
	public string update_time;
	public string delete_time;

	public ClassCharaMaster()
	{
	}
}

public class ClassCharaDetail
{
	public string class_chara_id;
	public string class_chara_name;
	public string description;
	public string path;
	public string clan;
	public string char_type;
	public string atk_type;
	public string evo_name;
	public string evo_description;
	public string lv;
	public string life;
	public string create_time;
	public string update_time;
	public string delete_time;
}
