/*
 * Builds skill lookup tables from a UserSkillInfoMsg: three slot skills, one dictionary of every
 * skill seen by id, and separate dictionaries for the message's have and none lists. changeSkill
 * puts a skill into a slot, moving the slot's previous skill into the have table and taking the
 * incoming one out of it. The constructor and changeSkill both end with sortHave, so the have
 * table is rebuilt in ascending skill-id order after each.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class UserSkillInfo  {

	private UserSkillInfoItem firstSkill;
	private UserSkillInfoItem secondSkill;
	private UserSkillInfoItem thirdSkill;
	private Dictionary<int,UserSkillInfoItem> allSkillDict;
	private Dictionary<int,UserSkillInfoItem> haveSkillDict;
	private Dictionary<int,UserSkillInfoItem> noneSkillDict;

	public UserSkillInfo(UserSkillInfoMsg userSkillInfoMsg){
		FirstSkill = userSkillInfoMsg.firstSkill;
		SecondSkill = userSkillInfoMsg.secondSkill;
		ThirdSkill = userSkillInfoMsg.thirdSkill;

		allSkillDict = new Dictionary<int, UserSkillInfoItem> ();
		haveSkillDict = new Dictionary<int, UserSkillInfoItem> ();
		noneSkillDict = new Dictionary<int, UserSkillInfoItem> ();

		// Dictionary.Add throws if two slot skills share an id, so the three slot ids must differ.
		allSkillDict.Add (FirstSkill.skillId,FirstSkill);
		allSkillDict.Add (SecondSkill.skillId,SecondSkill);
		allSkillDict.Add (ThirdSkill.skillId,ThirdSkill);

		if (userSkillInfoMsg.haveList.Count > 0) {
			foreach (UserSkillInfoItem item in userSkillInfoMsg.haveList) {
				// A repeated id keeps its first item. allSkillDict also keeps whichever item was
				// added first, so a slot skill beats a list entry with the same id.
				if (!haveSkillDict.ContainsKey (item.skillId)) {
					haveSkillDict.Add (item.skillId, item);
				}
				if (!allSkillDict.ContainsKey (item.skillId)) {
					allSkillDict.Add (item.skillId, item);
				}
			}
		} 

		if (userSkillInfoMsg.noneList.Count > 0) {
			foreach (UserSkillInfoItem item in userSkillInfoMsg.noneList) {
				if (!noneSkillDict.ContainsKey (item.skillId)) {
					noneSkillDict.Add (item.skillId, item);
				}
				if (!allSkillDict.ContainsKey (item.skillId)) {
					allSkillDict.Add (item.skillId, item);
				}
			}
		} 
		haveSkillDict=sortHave (haveSkillDict);
	}

	/// <summary>
	/// allSkillDict[newSkillId] throws KeyNotFoundException for an unknown id. Example: slot 2
	/// holds id 4 and changeSkill(2, 9) is called: 9 leaves the have table, 4 joins it, SecondSkill
	/// becomes item 9, and the table is re-sorted.
	/// </summary>
	public void changeSkill(int skillNum,int newSkillId){

		UserSkillInfoItem newSkillItem = allSkillDict [newSkillId];

		// This runs before the slot check, so a skillNum outside 1–3 still removes newSkillId from
		// the have table but changes no slot.
		if (haveSkillDict.ContainsKey (newSkillId)) {
			haveSkillDict.Remove (newSkillId);
		}

		if (skillNum == 1) {
			if (!haveSkillDict.ContainsKey (FirstSkill.skillId)) {
				haveSkillDict.Add (FirstSkill.skillId, FirstSkill);
			}
			FirstSkill = newSkillItem;
		} else if (skillNum == 2) {
			if (!haveSkillDict.ContainsKey (SecondSkill.skillId)) {
				haveSkillDict.Add (SecondSkill.skillId, SecondSkill);
			}
			SecondSkill = newSkillItem;
		} else if (skillNum == 3) {
			if (!haveSkillDict.ContainsKey (ThirdSkill.skillId)) {
				haveSkillDict.Add (ThirdSkill.skillId, ThirdSkill);
			}
			ThirdSkill = newSkillItem;
		}
		haveSkillDict=sortHave (haveSkillDict);
	}

	/// <summary>
	/// Copies the pairs into a list, sorts by key ascending, then clears and refills the same
	/// dictionary and returns it: keys 7, 3, 5 are re-added as 3, 5, 7.
	/// </summary>
	private Dictionary<int,UserSkillInfoItem> sortHave(Dictionary<int,UserSkillInfoItem> dic){
		List<KeyValuePair<int,UserSkillInfoItem>> list = new List<KeyValuePair<int,UserSkillInfoItem>> (dic);
		list.Sort(delegate(KeyValuePair<int, UserSkillInfoItem> s1, KeyValuePair<int, UserSkillInfoItem> s2){
			return s1.Key.CompareTo (s2.Key);
		});
		dic.Clear ();
		foreach (KeyValuePair<int,UserSkillInfoItem> item in list) {
			dic.Add (item.Key, item.Value);
		}
		return dic;
	}

	public Dictionary<int,UserSkillInfoItem> AllSkillDict {
		get {
			return allSkillDict;
		}

		set {
			allSkillDict = value;
		}
	}

	public Dictionary<int,UserSkillInfoItem> NoneSkillDict {
		get {
			return noneSkillDict;
		}

		set {
			noneSkillDict = value;
		}
	}

	public UserSkillInfoItem FirstSkill {
		get {
			return firstSkill;
		}

		set {
			firstSkill = value;
		}
	}

	public UserSkillInfoItem SecondSkill {
		get {
			return secondSkill;
		}

		set {
			secondSkill = value;
		}
	}

	public UserSkillInfoItem ThirdSkill {
		get {
			return thirdSkill;
		}

		set {
			thirdSkill = value;
		}
	}

	public Dictionary<int,UserSkillInfoItem> HaveSkillDict {
		get {
			return haveSkillDict;
		}

		set {
			haveSkillDict = value;
		}
	}
}
