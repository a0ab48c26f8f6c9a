/*
 * Masks every run of digits in the attached Text while the player has ArithmaphobiaPotionStatus,
 * and puts the text back when the status ends. Each frame, Update reads the status into the
 * ArithmaphobiaActive setter, which masks or restores only when the value flips. If other code
 * writes new text while the mask is on, Update masks again and saves that new text as the text to
 * restore.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ArithmaphobiaTextChanger : Module
{
    private Text                         _TextArea;
    private string                       _OrginalText;
    private string                       _ModifiedText;

    #region State

    private bool _ArithmaphobiaActive;
    public bool ArithmaphobiaActive
    {
        set
        {
            // Only a real change calls the handler, so setting the same value every frame from
            // Update costs nothing.
            if (_ArithmaphobiaActive != value)
            {
                _ArithmaphobiaActive = value;
                OnArithmaphobiaStateChanged(_ArithmaphobiaActive);
            }
        }
        get
        {
            return _ArithmaphobiaActive;
        }
    }
    #endregion
    #region Initialization
    private void Awake()
    {
        _TextArea = GetComponent<Text>();
    }
    private void Start()
    {
        ArithmaphobiaActive = ShouldBeActive();
    }
    #endregion
    #region Update
    private void Update()
    {
        ArithmaphobiaActive = ShouldBeActive();
        // Text written by other code during the effect differs from the cached masked string, so
        // it is captured and masked again.
        if(ArithmaphobiaActive && _TextArea.text != _ModifiedText)
        {
            OnArithmaphobiaStateChanged(ArithmaphobiaActive);
        }
    }
    #endregion
    private void OnArithmaphobiaStateChanged(bool active)
    {
        if(active)
        {
            _OrginalText  = _TextArea.text;
            // Each whole run of digits becomes one ReplacementCharacter, so "Floor 12, cell 7"
            // becomes "Floor ?, cell ?".
            _ModifiedText = Regex.Replace(_OrginalText, @"\d+", ReplacementCharacter);
            _TextArea.text = _ModifiedText;
        }
        else
        {
            // Restores the text captured at the most recent masking, not whatever the Text held
            // before the effect first began.
            _TextArea.text = _OrginalText;
        }
    }
    #region Helpers

    private bool ShouldBeActive()
    {
        // With no player, such as between scenes, the mask is treated as off.
        if(GameInfo.Player == null)
        {
            return false;
        }

        return ActorStatusFactory.HasActorStatus<ArithmaphobiaPotionStatus>(GameInfo.Player);
    }
    public string ReplacementCharacter = "?";
    #endregion

}
