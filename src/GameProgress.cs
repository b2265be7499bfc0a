/*
 * Plain serializable record of one save: timestamp, scene names, branch progresses and integer
 * attributes.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GameProgress
{
    public DateTime savingDateTime;
    public string userReadableSceneName;
    public string sceneName;
    public BranchProgress[] branchProgresses; 
    public Dictionary<string, int> atributes;
}
