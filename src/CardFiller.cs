/*
 * Rebuilds a scoreboard list. Each call destroys the rows it spawned before and sorts the player
 * data array. It then instantiates one card prefab per player, stacked downward by dY, and hands
 * each entry to that row's CardPlayer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardFiller : MonoBehaviour
{
    public GameObject CardPerf;
    public RectTransform Area;
    private List<RectTransform> list = new List<RectTransform>();
    public float dY = 7.5f;

    public void INC_Card()
    {
        SimplePlayersData[] arr = PlayerManager.GetDatPlayers;
        // Row order comes from SimplePlayersData's own comparison.
        Array.Sort(arr);
        for (int i = 0; i < list.Count; i++)
        {
            Destroy(list[i].gameObject);
        }
        list.Clear();
        for (int i = 0; i < arr.Length; i++)
        {
            RectTransform curent = Instantiate(CardPerf, Area).GetComponent<RectTransform>();
            curent.localScale = Vector3.one;
            // Row i sits dY*i below the first row. For example, with dY 7.5 the third row (i = 2)
            // is placed at y = -15.
            curent.localPosition = new Vector3(0, -(dY * i), 0);
            curent.localRotation = Universal.q0;
            // A width delta of 0 keeps the anchored width, and a height equal to the spacing makes
            // the rows touch without overlapping.
            curent.sizeDelta = new Vector2(0, dY);
            curent.GetComponent<CardPlayer>().SetData(arr[i]);
            list.Add(curent);
        }
    }
}
