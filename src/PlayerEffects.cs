/*
 * Handles screen effects for the local player. Damage builds a red overlay that decays over time,
 * Wounded flashes the target tint, and Kill and Dead update the counters with sound and particles.
 * Dead also starts a staged respawn: a fade to blue lasting TimeReset seconds, a fade to black,
 * the respawn, a fade back from black, and finally the UI is restored and Life is called on the
 * main player. Update drives all of these each frame.
 */
using UnityEngine.UI;
using UnityEngine;

public class PlayerEffects : HUD_Effects
{
    public float MinScale = 1f;
    public float MaxScale = 5f;
    public float SpeedRemove = 2f;
    public float Smth = 4f;
    public float MaxDamage = 50f;
    /// <summary>
    /// Accumulated damage, capped at MaxDamage and drained by SpeedRemove per second. defDam is the
    /// smoothed overlay strength, from 0 to 1.
    /// </summary>
    private float CurrentDamage;
    private float defDam;
    //---OUTSET EFFECT---
    [Header("OutSet effect")]
    public RectTransform ImageDamage;

    //---COLOR EFFECT---
    [Header("Color effect")]
    public Image DamageIma;
    public Color damageColor;

    //---ParticleEffect---
    [Header("ParticleEffect")]
    public ParticleSystem Deads;
    public ParticleSystem ParticScore;

    [Header("Vals")]
    public Text KillVal;
    public Text DeadVal;
    //---DEAD EFFECT---
    [Header("Dead Effect")]
    public Image BluePlane;
    public Gradient BlueGrad;
    public Gradient LifeGrad;
    public LineTimer BlueEffect;
    public LineTimer BlacEffect;
    public float TimeReset = 5f;
    float tReset;

    //---Reset Effect---
    [Header("Reset Effect")]
    public CanvasGroup BlackPlane;
    public CanvasGroup GameUI;
    enum ResetState
    {
        toBlue,
        toBlack,
        reBlack,
        final,
        none
    }
    ResetState resetState = ResetState.none;

    //---Wounded Effect!!---
    public float speedWounted = 1f;
    [Header("Wounded")]
    public Gradient TargetDamage;
    float wountT = 0f;

    private void Start()
    {
        TextUpdate();
    }

    private void TextUpdate()
    {
        KillVal.text = "X" + PlayerManager.GetMainData.kills.ToString();
        DeadVal.text = "X" + PlayerManager.GetMainData.deads.ToString();
    }

    public override void Wounded()
    {
        wountT = 1f;
    }

    public override void Damage(int val)
    {
        // For example, with MaxDamage 50, two hits of 30 give 50, not 60.
        CurrentDamage = Mathf.Clamp(CurrentDamage + val, 0f, MaxDamage);
    }

    public override void Kill()
    {
        //UI
        SoundEffectManager.PLAY_KILL_SOUND();
        ParticScore.Play();
        KillVal.text = "X" + PlayerManager.GetMainData.kills.ToString();
    }

    public override void Dead()
    {
        //UI
        SoundEffectManager.PLAY_DEAD_SOUND();
        Deads.Play();//Death effect
        DeadVal.text = "X" + PlayerManager.GetMainPlayer.playerData.deads.ToString();
        BlueEffect.Start();
        tReset = 0f;
        BluePlane.gameObject.SetActive(true);

        resetState = ResetState.toBlue;
    }

    public override void Reset()
    {
        TextUpdate();
        // Refreshes the counters and starts the overlay strength at a small value, which takes
        // effect once damage next arrives.
        defDam = 0.1f;
    }

    void Update()
    {
        if (resetState != ResetState.none)
        {
            tReset += Time.deltaTime;
            switch (resetState)
            {
                case ResetState.toBlue:
                    BlueEffect.Update(DeadAction);
                    // The blue phase lasts TimeReset seconds from death, whatever the length of
                    // BlueEffect's own timer, and the black fade starts then.
                    if (tReset >= TimeReset)
                    {
                        resetState = ResetState.toBlack;
                        BlacEffect.Start();
                        BlackPlane.gameObject.SetActive(true);
                    }
                    break;

                case ResetState.toBlack:
                    if (!BlacEffect.Update(BlackAction))
                    {
                        // The respawn happens while the screen is fully black, at the moment the
                        // black fade reports it has finished.
                        PlayerManager.GetMainPlayer.Respaune();
                        resetState = ResetState.reBlack;
                        BlacEffect.Start();
                    }
                    break;

                case ResetState.reBlack:
                    if (!BlacEffect.Update(ReBlackAction))
                    {
                        resetState = ResetState.final;
                        // BlueEffect is reused for the fade back in, now driving LifeAction.
                        BlueEffect.Start();
                        BlackPlane.gameObject.SetActive(false);
                    }
                    break;

                case ResetState.final:
                    if (!BlueEffect.Update(LifeAction))
                    {
                        tReset = 0f;
                        resetState = ResetState.none;
                        PlayerManager.GetMainPlayer.Life();
                    }
                    break;
            }
        }

        //Heals
        MenuUniversalController.SetColorTarget(TargetDamage.Evaluate(wountT));
        // Wounded sets wountT to 1, and it falls by speedWounted per second, sweeping the target
        // tint along TargetDamage; with speed 1 the flash lasts one second.
        if (wountT > 0f)
            wountT -= Time.deltaTime * speedWounted;

        //Damage
        if (CurrentDamage > 0f)
        {
            CurrentDamage -= SpeedRemove * Time.deltaTime;
            // Lerping toward the damage fraction at deltaTime*Smth smooths the change, and the
            // overlay is only updated while some damage remains.
            defDam = Mathf.Lerp(defDam, CurrentDamage / MaxDamage, Time.deltaTime * Smth);
            damageColor.a = defDam;
            DamageIma.color = damageColor;
            // Maps defDam 0..1 onto MaxScale..MinScale. With 1 and 5, a defDam of 0.5 gives scale
            // 3, so stronger damage draws the image tighter.
            ImageDamage.localScale = Vector2.one * (MaxScale - (defDam * (MaxScale - MinScale)));
        }
    }

    private void ReBlackAction(float t)
    {
        BlackPlane.alpha = 1f - t;
    }

    private void BlackAction(float t)
    {
        BlackPlane.alpha = t;
    }

    private void DeadAction(float t)
    {
        BluePlane.color = BlueGrad.Evaluate(t);
        GameUI.alpha = 1f - t;
    }

    private void LifeAction(float t)
    {
        BluePlane.color = LifeGrad.Evaluate(t);
        GameUI.alpha = t;
    }
}
