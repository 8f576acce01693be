/*
 * Animation clip names for character models. Values are implicit from zero, so inserting a member
 * renumbers every later one; count equals 30.
 */
using UnityEngine;

public enum ModelAnim
{
	appearance_1,
	appearance_2,
	atkidle,
	attack_1,

	attack_2,
	attack_3,
	attack_4,
	attack_5,

    attack_6,
    attack_7,
    attack_8,

    idle,
	run,
	skill_1,
	skill_2,
	
	skill_3,
	skill_4,
	skill_5,
	skill_6,

    skill_7,
    skill_8,
    skill_9,
    skill_10,

    death,
	victory,
	critAtk_1,
	critAtk_2,
	critAtk_3,
	critAtkAll,

    sprint , 

    count
}
