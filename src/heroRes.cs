using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// A hero's data: its skills by id.
/// </summary>
public class heroRes {
	public Dictionary<string, skillRes> skills = new Dictionary<string, skillRes>();

	public void saveSkills() {
		throw new NotImplementedException();
	}
}
