/*
 * Opponent player driven by a local bot or by network messages, chosen once in Start. Offline it
 * takes speed, aim error, armor and looks from the current bot, and CONTROL wanders the car
 * sideways between random targets while the torso faces the main player. Online CONTROL eases
 * torso, head and car toward the values last decoded by Action and kills the player when messages
 * stop arriving. Dead hides the car and starts a coroutine that calls Life after the respawn wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyController : PlayerController
{
    public float killTimeOut = 10;
    public float halfKillTimeOut = 5;
    [Range(0.5f, 12f)]
    public float smth = 12;
    float minSpeed = 0.2f;
    float maxSpeed = 1f;

    [Header("EnemyController area")]
    public Transform head;

    private float tKill;
    private Quaternion needTorso;
    private Quaternion needHead;
    private Vector3 newPosition;
    private Quaternion offsetHead;



    public float respawnTime = 5;
    private bool AutoControl = true;
    private ControlCP control;

    private float newX;
    private float H;

    public Transform whillOne;
    public Transform whillTwo;

    public GameObject particDead;
    public GameObject particRespawn;

    private WaitForSeconds waitRespawn;



    [SerializeField()]
	[Header("Enemy visual")]
	private Transform mainBody;
	[SerializeField()]
	private Transform spine;
	[SerializeField()]
	private Transform maskSpawner;


    private void Start()
    {
        // Rest rotation of the head; network head rotations are applied on top of it.
        offsetHead = head.localRotation;

        if (!NetworkingUnion.IsOnline)
        {
            minSpeed = UniversalData.CurrentBot.minSpeed;
            maxSpeed = UniversalData.CurrentBot.maxSpeed;
			GetGUN.errorFire = UniversalData.CurrentBot.errorFire;
            GetHUD.SetBotArmor(UniversalData.CurrentBot.kDamage);

			mainBody.localScale = Vector3.one * UniversalData.CurrentBot.mainSize;
			spine.localScale = Vector3.one * UniversalData.CurrentBot.spineSize;

			if(UniversalData.CurrentBot.maskObject != null)
			{
				GameObject newTo = Instantiate(UniversalData.CurrentBot.maskObject);
				newTo.transform.SetParent(maskSpawner, false);
			}
			

			// Offline bots wait half of respawnTime before reviving; networked enemies wait all of
			// it.
			waitRespawn = new WaitForSeconds(respawnTime*0.5f);
            control = ENEMY_CONTROLL;
            setNewData();
        }
        else
        {
            waitRespawn = new WaitForSeconds(respawnTime);
            AutoControl = false;
            newPosition = car.localPosition;
            control = NET_ENEMY_CONTROL;
        }
    }

    /// <summary>
    /// From a negative previous target the new one lies between it and maxH.x, otherwise between
    /// minH.x and it; H then gets a random speed signed toward the target, e.g. newX -1, maxH.x 3
    /// may give 2, and with the car at 0 H turns positive.
    /// </summary>
    void setNewData()
    {

        if (newX < 0)
            newX = Random.Range(newX, maxH.x);
        else
            newX = Random.Range(minH.x, newX);

        float speed = Random.Range(minSpeed, maxSpeed);

        if (newX < car.localPosition.x)
            H = -speed;
        else
            H = speed;
    }

    void ENEMY_CONTROLL()
    {

        // The car keeps moving until it reaches or passes newX in the direction of H; then a new
        // target is drawn.
        if ((H < 0 && car.localPosition.x > newX) || (H > 0 && car.localPosition.x < newX))
        {
            Move(H*speedKoef);
        }
        else
        {
            setNewData();
        }

        Vector3 velocity = Vector3.right * H * SpeedToTime * 600;


        // Yaw of the line from the main player to this car, applied as the torso's x rotation.
        float lookAt = Quaternion.LookRotation(car.position - PlayerManager.getMainTransform.position).eulerAngles.y;
        torso.localRotation = Quaternion.Euler(-lookAt, 0, 0);

        whillOne.Rotate(velocity);
        whillTwo.Rotate(velocity);
    }

    void NET_ENEMY_CONTROL()
    {
        torso.localRotation = Quaternion.Lerp(torso.localRotation, needTorso,
            Time.deltaTime * smth);
        head.localRotation = Quaternion.Lerp(head.localRotation, needHead * offsetHead,
            Time.deltaTime * smth);

        Vector3 velocity = Vector3.right * (newPosition.x - car.localPosition.x) * Time.deltaTime * 6000;

        whillOne.Rotate(velocity);
        whillTwo.Rotate(velocity);

        car.localPosition = Vector3.Lerp(car.localPosition, newPosition,
            Time.deltaTime * smth);


        // tKill is time since the last message, since Action resets it; past halfKillTimeOut the
        // wait effect shows, and past killTimeOut the player is killed and this component
        // disabled, so CONTROL stops.
        tKill += Time.deltaTime;
        if (tKill > halfKillTimeOut)
            effect.StartWait();
        else
            effect.StopWait();

        if (tKill > killTimeOut)
        {
            PlayerManager.KILL_PLAYER(currentID);
            enabled = false;
        }

    }

    void PatricCreate(GameObject partic)
    {
        GameObject eff = Instantiate(partic);
        eff.transform.position = car.position;
        Destroy(eff, 2.5f);
    }

    #region Override option
    public delegate void ControlCP();

    public override void CONTROL()
    {
        control();
    }

    /// <summary>
    /// Every message resets the timeout; player-control data holds x (4 bytes) followed by torso
    /// and head rotations, and gun or damage messages go to gun or HUD with the same start index.
    /// </summary>
    public override void Action(gameAction act, byte[] data, int startIndex)
    {
        int pos = startIndex;
        tKill = 0;
        switch (act)
        {
            case gameAction.playerControl:
                
                newPosition.x = UnionUltils.NetworkingUnionUltils.ToFloat(data, pos);
                pos += 4;

                needTorso = UnionUltils.NetworkingUnionUltils.ToQuaternion(data, pos);
                pos += Universal.FLOAT_SIZE_x3;

                needHead = UnionUltils.NetworkingUnionUltils.ToQuaternion(data, pos);
                break;

            case gameAction.gunControl:
                gun.Action(data, startIndex);
                break;

            case gameAction.damager:
                hud.Action(data, startIndex);
                break;
        }
    }


    public override void Dead()
    {
        base.Dead();
        // Only locally driven enemies toggle active; Life reverses these steps and calls base.Life
        // last.
        if (AutoControl)
            active = false;
        effect.gameObject.SetActive(false);
        StartCoroutine(TimeOut());
        PatricCreate(particDead);
        car.gameObject.SetActive(false);
    }
    public override void Life()
    {
        if (AutoControl)
            active = true;
        effect.gameObject.SetActive(true);
        car.gameObject.SetActive(true);
        PatricCreate(particRespawn);
        base.Life();
    }

    IEnumerator TimeOut()
    {
        yield return waitRespawn;
        Life();
    }
    #endregion
}
