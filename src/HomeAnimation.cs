/*
 * Runs the home screen's falling-card backdrop and its buttons and dialogs. Start builds a
 * small-scaled "Stock" container and schedules genCard every 0.25 s. Each genCard call places a
 * random card sprite in one of ten slots along the top, then hands the card to the moveCard and
 * scaleCard coroutines and a DOTween rotation. moveCard destroys the card when its curve ends. The
 * fields slot, lastSlot and lastGenerationPartNumber carry picks from one call to the next, so
 * back-to-back cards fall in different regions. Play opens the Game scene only while a Facebook
 * session exists; otherwise it shows a warning dialog, which Escape closes.
 */
using DG.Tweening;
using Facebook.Unity;
using GameSparks.Api.Requests;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HomeAnimation : MonoBehaviour
{
    public GameObject Canvas;
    /// <summary>
    /// Parent of every spawned card; its 0.02 scale shrinks the pixel-sized offsets that genCard
    /// uses.
    /// </summary>
    GameObject stock;
    public Sprite[] backCard;
    public GameObject facebook_btn;

    /// <summary>
    /// Slot 0–9 chosen for the current card.
    /// </summary>
    int slot;
    /// <summary>
    /// lastSlot and lastGenerationPartNumber hold the previous picks; both start at 0, so the first
    /// card never comes from region 0.
    /// </summary>
    int lastSlot;
    int lastGenerationPartNumber;
    /// <summary>
    /// Running total of spawned cards, used in their names.
    /// </summary>
    int count;
    
    void Start()
    {
        stock = new GameObject();
        stock.name = "Stock";
        stock.transform.localPosition = Vector3.zero;
        stock.transform.localScale = new Vector3(0.02f, 0.02f, 0.02f);
        // Position and scale are set before parenting, and SetParent keeps world values, so the
        // stock sits at world origin with world scale 0.02.
        stock.transform.SetParent(gameObject.transform);
        // The first card appears at once, then four more every second.
        InvokeRepeating("genCard", 0.0f, 0.25f);
    }

    void OnEnable()
    {
        // Hides the login button when a session already exists at enable time.
        if (FB.IsLoggedIn)
        {
            facebook_btn.SetActive(false);
        }
    }

    void genCard()
    {
        count++;
        GameObject item = new GameObject();
        item.name = "MY";
        item.transform.SetParent(stock.transform);
        item.AddComponent<Image>().sprite = backCard[Random.Range(0, backCard.Length)];
        // Zero X scale makes the card start edge-on; scaleCard then widens it.
        item.transform.localScale = new Vector3(0, 0.5f, 1);
        // Integer Random.Range excludes its max, so this picks a region 0–2: region 0 holds slots
        // 0–2, region 1 slots 3–6, region 2 slots 7–9. The loop redraws until the region differs
        // from the last one.
        int randomGenerationPartNumber = Random.Range(0, 3);
        while (randomGenerationPartNumber == lastGenerationPartNumber)
        {
            randomGenerationPartNumber = Random.Range(0, 3);
        }
        if (randomGenerationPartNumber == 0)
        {
            slot = Random.Range(0, 3);
            while (slot == lastSlot)
            {
                slot = Random.Range(0, 3);
            }
        }
        else if (randomGenerationPartNumber == 1)
        {
            slot = Random.Range(3, 7);
            while (slot == lastSlot)
            {
                slot = Random.Range(3, 7);
            }
        }
        else if (randomGenerationPartNumber == 2)
        {
            slot = Random.Range(7, 10);
            while (slot == lastSlot)
            {
                slot = Random.Range(7, 10);
            }
        }
        lastGenerationPartNumber = randomGenerationPartNumber;
        lastSlot = slot;
        // For example, the 17th card in slot 4 is named "4 _ 17".
        item.name = slot.ToString() + " _ " + count.ToString();
        // Slots map to x bands about 100 units apart, from -400 up to 450, at y 350; slot 9
        // instead starts at y -500, the same height moveCard heads for.
        if (slot == 0)
        {
            item.transform.localPosition = new Vector3(Random.Range(-400, -350), 350, 0);
        }
        else if (slot == 1)
        {
            item.transform.localPosition = new Vector3(Random.Range(-300, -250), 350, 0);
        }
        else if (slot == 2)
        {
            item.transform.localPosition = new Vector3(Random.Range(-200, -150), 350, 0);
        }
        else if (slot == 3)
        {
            item.transform.localPosition = new Vector3(Random.Range(-100, -50), 350, 0);
        }
        else if (slot == 4)
        {
            item.transform.localPosition = new Vector3(Random.Range(0, 50), 350, 0);
        }
        else if (slot == 5)
        {
            item.transform.localPosition = new Vector3(Random.Range(100, 150), 350, 0);
        }
        else if (slot == 6)
        {
            item.transform.localPosition = new Vector3(Random.Range(200, 250), 350, 0);
        }
        else if (slot == 7)
        {
            item.transform.localPosition = new Vector3(Random.Range(300, 350), 350, 0);
        }
        else if (slot == 8)
        {
            item.transform.localPosition = new Vector3(Random.Range(400, 420), 350, 0);
        }
        else
        {
            item.transform.localPosition = new Vector3(Random.Range(420, 450), -500, 0);
        }
        // The target x lies between the start x and the start x plus an offset in -400..400. For
        // example, start -380 with offset 200 gives a target in -380..-180.
        StartCoroutine(moveCard(item, Random.Range(item.transform.localPosition.x, item.transform.localPosition.x + Random.Range(-400, 400)), -500));
        StartCoroutine(scaleCard(item, 1.1f, 1.5f));
        Vector3 localRotation = Vector3.zero;
        float rangeX = 45f;
        float rangeY = 90f;
        float rangeZ = 180f;
        Vector3 rotation = new Vector3(localRotation.x + Random.Range(rangeX * -1, rangeX), localRotation.y + Random.Range(rangeY * -1, rangeY), localRotation.z + Random.Range(rangeZ * -1, rangeZ));
        // Random tilt of up to ±45°, ±90° and ±180° about X, Y and Z, tweened over 6 s
        // independently of the fall.
        item.transform.DOLocalRotate(rotation, 6f, RotateMode.Fast);
    }

    /// <summary>
    /// Time is scaled as elapsed × 0.07. X reaches its target at 0.4 (about 5.7 s) and Y at 0.5
    /// (about 7.1 s), when the loop ends and the card is destroyed. At four cards a second, that
    /// keeps roughly 28 cards alive.
    /// </summary>
    IEnumerator moveCard(GameObject item, float x, float y)
    {
        AnimationCurve curveX = new AnimationCurve(new Keyframe(0, item.transform.localPosition.x), new Keyframe(0.4f, x));
        AnimationCurve curveY = new AnimationCurve(new Keyframe(0, item.transform.localPosition.y), new Keyframe(0.5f, y));
        float startTime = Time.time;
        float speed = 0.07f;
        float distCovered = 0f;
        while (distCovered < 0.5f)
        {
            distCovered = (Time.time - startTime) * speed;
            // A destroyed Unity object compares equal to null, so a card removed elsewhere is
            // skipped while the timer runs out.
            if (null != item)
                item.transform.localPosition = new Vector3(curveX.Evaluate(distCovered), curveY.Evaluate(distCovered), 0);
            // Steps once per physics tick; duration still comes from Time.time.
            yield return new WaitForFixedUpdate();
        }
        Destroy(item);
    }

    /// <summary>
    /// Same scheme at speed 0.1, so scaling finishes at 5 s, before moveCard destroys the card.
    /// </summary>
    IEnumerator scaleCard(GameObject item, float x, float y)
	{
		AnimationCurve curveX = new AnimationCurve(new Keyframe(0, item.transform.localScale.x), new Keyframe(0.4f, x));
		AnimationCurve curveY = new AnimationCurve(new Keyframe(0, item.transform.localScale.y), new Keyframe(0.5f, y));
		float startTime = Time.time;
		float speed = 0.1f;
		float distCovered = 0f;
		while (distCovered < 0.5f)
		{
			distCovered = (Time.time - startTime) * speed;
			if (null != item)
				item.transform.localScale = new Vector3(curveX.Evaluate(distCovered), curveY.Evaluate(distCovered), 0);
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// t grows by deltaTime × 0.06, reaching 1 after about 16.7 s. Alpha follows t only while it is
	/// below 0.7, so it settles just past 0.7.
	/// </summary>
	IEnumerator setAlpha(GameObject obj)
    {
        float time = 0.5f;
        float rate = 0.03f / time;
        float t = 0.0f;
        Color c = obj.GetComponent<Image>().color;
        c.a = 0;
        while (t < 1.0f)
        {
            t += Time.deltaTime * rate;
            if (c.a < .7f)
            {
                c.a = t;
            }
            if (null != obj)
            {
                obj.GetComponent<Image>().color = c;
                yield return null;
            }
        }
    }
    /// <summary>
    /// Finds the container by its name, makes each card opaque, and tweens it to a random point
    /// within ±470, ±315 over 20 s. It also sets X scale to 0.7 over 10 s and adds a random Z tilt
    /// of ±90° over 6 s.
    /// </summary>
    void continueAnim()
    {
        GameObject stock_obj = GameObject.Find("Stock");
        for (int i = 0; i < stock_obj.transform.childCount; i++)
        {
            Color color = stock_obj.transform.GetChild(i).GetComponent<Image>().color;
            color.a = 1;
            stock_obj.transform.GetChild(i).GetComponent<Image>().color = color;
            stock_obj.transform.GetChild(i).transform.DOLocalMove(new Vector3(Random.Range(-470, 470), Random.Range(-315, 315), 1), 20, false);
            stock_obj.transform.GetChild(i).transform.DOScale(new Vector3(0.7f, 1, 1), 10);
            Vector3 localRotation = Vector3.zero;
            float rangeZ = 90f;
            Vector3 rotation = new Vector3(localRotation.x, localRotation.y, localRotation.z + Random.Range(rangeZ * -1, rangeZ));
            stock_obj.transform.GetChild(i).transform.DOLocalRotate(rotation, 6f, RotateMode.Fast);
        }
    }

    public void Play()
    {
        if (!FB.IsLoggedIn)
        {
            Warning_dialog();
        }
        else
        {
            SceneManager.LoadScene("Game");
        }
    }
    public void FB_login()
    {
        // Login itself is handled by the FacebookManager singleton; OnEnable hides the button on
        // later enables.
        FacebookManager._Instance.CallFBLogin();
    }

    public void FireBaseLoagin()
    {
    }

    public void Game_quit()
    {
        // The name lookup keeps a single quit dialog open at a time.
        if (GameObject.Find("Game_quit") == null)
        {
            GameObject obj = Instantiate(Resources.Load("Game_quit")) as GameObject;
            if (obj != null)
            {
                obj.transform.SetParent(Canvas.transform);
                // Zero offsets stretch the prefab to fill the Canvas. Z and scale are reset
                // because SetParent keeps world values.
                obj.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                obj.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                obj.GetComponent<RectTransform>().localPosition = new Vector3(obj.GetComponent<RectTransform>().localPosition.x, obj.GetComponent<RectTransform>().localPosition.y, 0);
                obj.GetComponent<RectTransform>().localScale = Vector2.one;
                // Renaming drops the "(Clone)" suffix that Instantiate adds, so the Find check
                // above matches it.
                obj.name = "Game_quit";
            }
        }
    }

    void Warning_dialog()
    {
        // Same single-instance pattern as Game_quit, for the login warning.
        if (GameObject.Find("Warning_dialog") == null)
        {
            GameObject obj = Instantiate(Resources.Load("Warning_dialog")) as GameObject;
            if (obj != null)
            {
                obj.transform.SetParent(Canvas.transform);
                obj.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                obj.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                obj.GetComponent<RectTransform>().localPosition = new Vector3(obj.GetComponent<RectTransform>().localPosition.x, obj.GetComponent<RectTransform>().localPosition.y, 0);
                obj.GetComponent<RectTransform>().localScale = Vector2.one;
                obj.name = "Warning_dialog";
            }
        }
    }

    void Update()
    {
        // Escape closes an open warning; otherwise it opens the quit dialog, which does nothing if
        // that dialog is already shown.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (GameObject.Find("Warning_dialog") == null)
            {
                Game_quit();
            }
            else if (GameObject.Find("Warning_dialog") != null)
            {
                Destroy(GameObject.Find("Warning_dialog"));
            }
        }
    }
}
