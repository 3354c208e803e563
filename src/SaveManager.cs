/*
 * Saves the outcome of a run in a coroutine while IsSaving stays true. Drops are counted per item
 * id and the results are handed to NorvaNoAPIRecover. Then a one-time token is requested. Only if
 * a token comes back are the full results sent with it, and the returned user replaces
 * KjUser.User. In both cases three cards are then fetched, and only after that does IsSaving go
 * back to false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SaveManager : MonoBehaviour
{
    private static SaveManager _instance = null;

    public static SaveManager GetInstance
    {
        get 
        {
            if (_instance == null)
                _instance = FindObjectOfType<SaveManager>();

            return _instance;
        }
    }

    public bool IsSaving { get; private set; }

	// Use this for initialization
	void Awake () 
    {
        _instance = this;
	}

    void OnDestroy()
    {
        _instance = null;
    }

    /// <summary>
    /// IsSaving is set before the coroutine starts, so a check right after this call already sees a
    /// save in progress.
    /// </summary>
    public void LaunchSaveAsyncProcess(bool playerWon)
    {
        IsSaving = true;

        StartCoroutine(ClearRoutine(playerWon));
    }

    IEnumerator ClearRoutine(bool win)
    {
        IsSaving = true;

        // Drops are kept on a win or in a free run. bonusClear also needs a win, so a completed
        // bonus quest in a lost run does not count.
        bool saveDrops = win || KjUser.IsFreeRun();
        DebugHelper.Log("ClearRoutine() " + win);
        bool bonusClear = Common.MonoSingleton<QuestWatcher>.instance.IsBonusQuestCompleted() && win;

        int helperId = 0;

        if (KjUser.Friend != null)
        {
            helperId = KjUser.Friend.FriendID;
        }
        else
        {
            helperId = 0;
        }

        Dictionary<string, int> items = new Dictionary<string, int>();
		Common.MonoSingleton<DistanceManager>.instance.LastPlayerLevel = KjUser.User.plv;

        // Each received coin and card adds 1 to its id's count. Three coins with id "a" and one
        // card with id "b" give {a: 3, b: 1}, which becomes two item pairs below.
        if (saveDrops)
        {
            // Get item from coins
            foreach (DropManager.CoinValues coin in Common.MonoSingleton<DropManager>.instance.ReceivedCoins)
            {
                if (items.ContainsKey(coin.Id))
                    items[coin.Id]++;
                else
                    items.Add(coin.Id, 1);
            }
        }

        if (saveDrops)
        {
            // Get item from cards.
            foreach (DropManager.CardValues card in Common.MonoSingleton<DropManager>.instance.ReceivedCards)
            {
                DebugHelper.Log("  rare=" + card.RarityLevel + " id=" + card.Id);
                string itemId = "it_00200" + card.RarityLevel;
                if (items.ContainsKey(card.Id))
                    items[card.Id]++;
                else
                    items.Add(card.Id, 1);
            }
        }

        NorvaNoServerKJ.ItemCountPair[] itemPairs = new NorvaNoServerKJ.ItemCountPair[items.Count];
        int i = 0;

        foreach (KeyValuePair<string, int> k in items)
        {
            DebugHelper.Log(" " + k.Key + " x " + k.Value);
            itemPairs[i++] = new NorvaNoServerKJ.ItemCountPair(k.Key, k.Value);
        }
        
		// The results are handed over before any request and are cleared only in the SaveOtpEnd
		// callback, so when no token arrives they stay set.
		NorvaNoAPIRecover.SetSaveData( Common.MonoSingleton<DistanceManager>.instance.CurrentTotalKill,
		                             Common.MonoSingleton<DistanceManager>.instance.CivilKills,
		                             Common.MonoSingleton<DistanceManager>.instance.HighestComboCount,
		                             ( int )Common.MonoSingleton<DistanceManager>.instance.CurrentTotalDistance,
		                             Common.MonoSingleton<DistanceManager>.instance.HighestDamage,
		                             Common.MonoSingleton<DistanceManager>.instance.CumulatedDamage,
		                             KjUser.CurrentQuest.quest_id,
		                             win,
		                             bonusClear,
		                             helperId,
		                             ( int )KjUser.User.Migy.AttackStyle,
		                             Common.MonoSingleton<DistanceManager>.instance.TotalJumps,
		                             itemPairs );

        string otp = string.Empty;

        // The coroutine waits for this request to finish. otp stays empty when the response text
        // is empty, and then the second request is skipped.
        yield return Common.MonoSingleton<KjUser>.instance.StartCoroutine(KjUser.CallAPIRoutine(() => NorvaNoServerKJ.SaveOtp(), (WWW www) =>
        {
            DebugHelper.Log("SaveOtp() received: " + !string.IsNullOrEmpty(www.text));
            otp = www.text;
        }));

        if (string.IsNullOrEmpty(otp) == false)
        {
            // Level, experience and limits are copied into the Last fields before the response
            // overwrites KjUser.User, so the pre-save values remain readable.
            KjUser.LastExp = KjUser.User.pexp;
            KjUser.LastPlv = KjUser.User.plv;
            KjUser.LastFriendCount = KjUser.User.max_friends;
            KjUser.LastCardCount = KjUser.User.max_cards;
            KjUser.LastStamina = KjUser.User.max_sta;

            int atkType = (int)KjUser.User.Migy.AttackStyle;
            int enemyDelete = Common.MonoSingleton<DistanceManager>.instance.CurrentTotalKill;
            int comboCount = Common.MonoSingleton<DistanceManager>.instance.HighestComboCount;
            float totalDistance = Common.MonoSingleton<DistanceManager>.instance.CurrentTotalDistance;
			int civilKills = Common.MonoSingleton<DistanceManager>.instance.CivilKills;
            int maxDamage = Common.MonoSingleton<DistanceManager>.instance.HighestDamage;
            int totalDamage = Common.MonoSingleton<DistanceManager>.instance.CumulatedDamage;
            int jump = Common.MonoSingleton<DistanceManager>.instance.TotalJumps;

            yield return Common.MonoSingleton<KjUser>.instance.StartCoroutine(KjUser.CallAPIRoutine(() => NorvaNoServerKJ.SaveOtpEnd(
                otp,
                enemyDelete,
				civilKills,
                comboCount,
                (int)totalDistance,
                maxDamage,
                totalDamage,
				KjUser.CurrentQuest.quest_id,
				win,
				bonusClear,
				helperId,
				atkType,
				jump,
				itemPairs),
                (string json) =>
                {
                    DebugHelper.Log("Save() :" + json);
                    KjUser.User = BaseUser.JsonToObject(json);

                    // Once the data saved and recovered, clear the client saving data.
                    NorvaNoAPIRecover.ClearSaveData();
                }, true));

 

        }

        // This runs whether or not the save request was sent, so IsSaving is cleared on both
        // paths.
        yield return StartCoroutine(KjUser.Get3CardsRoutine());
 
        IsSaving = false;
    }
}
