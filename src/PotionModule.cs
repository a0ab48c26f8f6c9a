/*
 * Shows the potion the player holds, with its icon, name label and a free-refill marker, and
 * drinks it from the button or the drink input. While active it listens to the potion store's
 * acquired and revealed events and redraws on each; deactivation unsubscribes and stops any
 * pending bottle wait. When the store reports a bottle in transit, the bottle is hidden by zeroing
 * its canvas group alpha until the transit ends.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PotionModule : Module
{
    public Transform PotionTransform;
    public Button PotionButton;
    public GameObject LabelContainer;
    public Text PotionLabelText;
    public Canvas ParentCanvas;
    public RectTransform InventoryAnchorRectTransform;
    public PotionUiSetter Setter;
    public Text DrinkCountText;
    public FreeRefillsUiPotionSetter FreeRefillUiSetter;
    public Animator AnimationCtrl;
    public CanvasGroup CanvasGroup;
    private Coroutine _BottleRoutine;

    public void Start ()
    {      
        // Until the first redraw, the button is disabled and the bottle hidden.
        PotionButton.onClick.AddListener(PotionButtonClicked);
        PotionButton.interactable = false;
        PotionTransform.gameObject.SetActive(false);
    }

    void Update ()
    {
        if (!Active)
        {
            return;
        }

        if (InputController.GetDrinkPotion())
        {
            PotionButtonClicked();
        }
    }

    protected override void OnActivated()
    {
        Singleton<PotionStore>.Instance.PotionAquired += UpdatePotionUi;
        Singleton<PotionStore>.Instance.PotionRevealed += OnPotionRevealed;
        UpdatePotionUi();
    }

    protected override void OnDeactivated()
    {
        Singleton<PotionStore>.Instance.PotionAquired -= UpdatePotionUi;
        Singleton<PotionStore>.Instance.PotionRevealed -= OnPotionRevealed;
        if (_BottleRoutine != null)
        {
            StopCoroutine(_BottleRoutine);
        }
    }

    void OnPotionRevealed(PotionType potiontype)
    {
        UpdatePotionUi();
    }

    public void UpdatePotionUi()
    {
        // Any earlier wait is stopped first, so only one wait runs at a time.
        if (Singleton<PotionStore>.Instance.BottleInTransit)
        {
            if (_BottleRoutine != null)
            {
                StopCoroutine(_BottleRoutine);
            }
            _BottleRoutine = StartCoroutine(WaitForBottleTransit());
        }

        UpdateFreeRefilUi();

        // The held potion decides both the "Shown" animator flag and whether the button can be
        // pressed.
        bool haveHeldPotion = Singleton<PotionStore>.Instance.HeldPotion != null;

        AnimationCtrl.SetBool("Shown", haveHeldPotion);
        PotionButton.interactable = haveHeldPotion;

        if (Singleton<PotionStore>.Instance.HeldPotion == null)
        {
            ClearPotionUi();
        }
        else
        {

            // An unrevealed potion shows the hidden type's name, but the setter still receives the
            // real potion type.
            if (Singleton<PotionStore>.Instance.HeldPotion.Type.IsRevealed())
            {
                UpdateIcon(Singleton<PotionStore>.Instance.HeldPotion);

                PotionLabelText.text = Singleton<PotionStore>.Instance.HeldPotion.Name.ToUpper();
            }
            else
            {                
                PotionLabelText.text = PotionType.Hidden.GetAsset().Name.ToUpper();

                UpdateIcon(Singleton<PotionStore>.Instance.HeldPotion);
            }

        }

        // Empty text, as left by ClearPotionUi, hides the label container.
        UpdatePotionLabel(PotionLabelText.text);
    }
    
    IEnumerator WaitForBottleTransit()
    {
        SetBottleVisible(false);
        yield return new WaitUntil(() => { return !Singleton<PotionStore>.Instance.BottleInTransit; });
        SetBottleVisible(true);
    }

    void UpdateFreeRefilUi()
    {
        // The marker is shown when the drink count exceeds one: a count of 2 shows it, and 1 hides
        // it.
        FreeRefillUiSetter.gameObject.SetActive(Singleton<PotionStore>.Instance.HeldPotionDrinkCount > 1);
    }

    void UpdatePotionLabel(string value)
    {
        if (LabelContainer != null)
        {
            LabelContainer.SetActive(!string.IsNullOrEmpty(value));
        }
    }

    void PotionButtonClicked()
    {
        if (Singleton<PotionStore>.Instance.HeldPotion != null)
        {
            // Only the refill marker is refreshed directly here.
            Singleton<PotionStore>.Instance.UsePotion();
            UpdateFreeRefilUi();
        }
    }

    void UpdateIcon(PotionData data)
    {
        Setter.PotionType = data.Type;
        PotionTransform.gameObject.SetActive(true);
    }

    public void ClearPotionUi()
    {
        PotionButton.interactable = false;
        PotionTransform.gameObject.SetActive(false);
        PotionLabelText.text = "";
    }

    public void SetBottleVisible(bool visible)
    {
        // Only alpha changes; interactivity is left as it is.
        CanvasGroup.alpha = visible ? 1 : 0;
    }
}
