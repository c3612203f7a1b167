/*
 * Carries the machine name and win amount for "PersonalJackpotWinDialog" at normal priority, and
 * maps the machine name to a background sprite.
 */
using Assets.Scripts.Common.Dialogs;
using UnityEngine;

public class PersonalJackpotWinDialogPayload : BaseOpenDialogPayload
{
    public PersonalJackpotWinDialogPayload(string machineName, double winAmount)
        : base("PersonalJackpotWinDialog", DialogPriority.Normal, false, true, true,false,string.Empty,string.Empty)
    { 
        MachineName = machineName;
        WinAmount = winAmount;
    }
	
	public string MachineName { get; set; }	
	public double WinAmount { get; set; }	
    /// <summary>
    /// Loaded from Resources on every read; for example, MachineName "Alpha" loads
    /// "PersonalJackpotWinBackgrounds/Alpha". Resources.Load returns null when no such sprite
    /// exists.
    /// </summary>
    public Sprite Sprite
    {
        get
        {
            return Resources.Load<Sprite>(string.Format("PersonalJackpotWinBackgrounds/{0}", MachineName));
        }
    }
}
