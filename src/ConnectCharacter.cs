/*
 * Sends a character interaction such as walk, feed or award to the server and folds the reply into
 * the saved player data. The request is serialized from a typed object and posted by path, and the
 * reply is deserialized into ResponseInteractive. Its diff fields are filled by comparing the
 * server's values with the saved counts and the character's mood, level and experience before
 * these are overwritten. Rewards are then applied, GALog records analytics, and the callback gets
 * true with the response; Init must run first to set the static connection.
 */
using UnityEngine;
using ZalviMex.NetworkData;
using ZalviMex;

public class ConnectCharacter : MonoBehaviour
{
    private static baseConnect serverConnect;

    public void Init()
    {
        serverConnect = gameObject.GetComponent<baseConnect>();
    }

    public void RequestInteractive(EInteractiveAction inAction, unitCharacter inTarget, System.Action<bool, ResponseInteractive> inCallback)
    {
        ReqeustInteractive request = new ReqeustInteractive();
        request.action = (int)inAction;
        request.character_id = inTarget.DataID;

        var jsonObj = Util.JsonSerializer.s_JsonSerializer.SerializeToJson(request);

        serverConnect.JsonConnectNew("character/interactive", E_ConnectType.Post, jsonObj, delegate (NetworkError error, SimpleJson.JsonObject json)
        {
            var response = Util.JsonSerializer.s_JsonSerializer.Deserialize<ResponseInteractive>(json);

            // CheckChanged runs whenever deserialization succeeded, even if the request reports an
            // error.
            if (response != null)
                response.CheckChanged(json);

            // A failed deserialization or a network error ends here with false; the response
            // passed on may be null.
            if (response == null || error.IsError)
            {
                if (inCallback != null)
                {
                    inCallback(false, response);
                }
                return;
            }

            // If the reply's action matches no case, the analytics action stays None and no count
            // or cooldown is updated.
            ePetAction inputType = ePetAction.None;
            switch (response.Action)
            {
                case EInteractiveAction.Walk:
                    // Each diff is taken before the saved count is overwritten: a saved walk count
                    // of 3 and a reply amount of 5 give an AmountDiff of 2.
                    response.AmountDiff = response.amount - ManagerSave.Player.InteractiveData.WalkCount;
                    ManagerSave.Player.InteractiveData.WalkCount = response.amount;
                    ManagerSave.Player.InteractiveData.SetWalkCdTime(response.time);
                    inputType = ePetAction.DoWalk;
                    break;

                case EInteractiveAction.Feed:
                    response.AmountDiff = response.amount - ManagerSave.Player.InteractiveData.FeedCount;
                    ManagerSave.Player.InteractiveData.FeedCount = response.amount;
                    inputType = ePetAction.DoFeed;
                    break;

                case EInteractiveAction.Award:
                    response.AmountDiff = response.amount - ManagerSave.Player.InteractiveData.AwardCount;
                    ManagerSave.Player.InteractiveData.AwardCount = response.amount;
                    inputType = ePetAction.DoAward;
                    break;

                default:
                    break;
            }
            // The reset time is stored for every successful reply, whatever the action.
            ManagerSave.Player.InteractiveData.SetResetTime(response.retime);

            // 캐릭터 갱신
            var character = ManagerSave.Player.FindCharacter(response.character_id);
            // If the character is not in the saved list, the mood, level and experience fields are
            // left unset, UpdateReward gets a null character and GALog logs nothing.
            if (character != null)
            {
                response.MoodDiff = response.character_mood - character.MoodValue;
                character.MoodValue = response.character_mood;

                // A level-up counts only when the server's level is higher than the saved one.
                response.IsLevelUp = (response.character_lv > character.Level);
                character.Level = response.character_lv;

                response.TotalExpDiff = response.character_totalexp - character.TotalExp;
                character.TotalExp = response.character_totalexp;
                character.Exp = response.character_exp;

                Obrivel.GoogleAnalyticsSingleton.Instance.LogEvent(eTrackerEvent.Pet.ToString(), inputType.ToString(), character.Name, response.amount);
            }

            if (response.reward != null)
            {
                ManagerSave.Player.UpdateReward(response.reward, character);
            }

            GALog(inputType, response, character);

            if (inCallback != null)
            {
                inCallback(true, response);
            }

        }, true);
    }

    /// <summary>
    /// Logs analytics for experience and mood gained. Nothing is logged when the character is
    /// missing or total experience did not rise, so a mood rise alone is not logged. Walk and feed
    /// use their own event names; award and any other action use the award names.
    /// </summary>
    private void GALog(ePetAction inAction, ResponseInteractive inResponse, unitCharacter inCharacter)
    {
        if (inCharacter == null)
        {
            return;
        }

        if (inResponse.TotalExpDiff > 0)
        {
            ePetAction inputAwardExp = ePetAction.GetAwardExp;
            ePetAction inputAwardMood = ePetAction.GetAwardMood;
            switch (inResponse.Action)
            {
                case EInteractiveAction.Walk:
                    inputAwardExp = ePetAction.GetWalkExp;
                    inputAwardMood = ePetAction.GetWalkMood;
                    break;

                case EInteractiveAction.Feed:
                    inputAwardExp = ePetAction.GetFeedExp;
                    inputAwardMood = ePetAction.GetFeedMood;
                    break;

                case EInteractiveAction.Award:
                    inputAwardExp = ePetAction.GetAwardExp;
                    inputAwardMood = ePetAction.GetAwardMood;
                    break;
            }

            if(inResponse.TotalExpDiff > 0)
            {
                Obrivel.GoogleAnalyticsSingleton.Instance.LogEvent(
                    eTrackerEvent.Pet.ToString(), inputAwardExp.ToString(), inCharacter.Name, inResponse.TotalExpDiff);
            }

            if(inResponse.MoodDiff > 0)
            {
                Obrivel.GoogleAnalyticsSingleton.Instance.LogEvent(
                    eTrackerEvent.Pet.ToString(), inputAwardMood.ToString(), inCharacter.Name, inResponse.MoodDiff);
            }
        }
    }
}
