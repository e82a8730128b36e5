/*
 * Label showing a countdown as hours, minutes and seconds. StartRun arms it, and ChangeUpdate must
 * then get each frame's delta, deducting the summed time in batches. When the count drops below
 * zero it is clamped to zero and stops, and EndTime calls the named Lua function with this
 * GameObject as its argument.
 */
using UnityEngine;

public class CountDown : UILabel {
    public float countDownSecond;
    public UI.UIGroup uigroup;

    private float changeTime;
    private int changeFrame;
    private bool isStart;

    public static int FrameLimit = 30;

    public string DoLuaFunction = string.Empty;

    public string showFarmat = string.Empty;

    public void ChangeUpdate(float ft)
    {
        if (!isStart) return;
        changeFrame++;
        changeTime += ft;

        // With the default limit this runs on the 31st call; at 30 calls a second, about 1.03 s is
        // deducted at once.
        if ( (changeFrame > FrameLimit) && (countDownSecond > 0) ) {
            countDownSecond -= changeTime;
            changeFrame = 0;
            changeTime = 0;

            if (countDownSecond < 0)
            {
                countDownSecond = 0;
                isStart = false;
                EndTime();
            }
            ChangeShowTime();
        }
	}

    void ChangeShowTime()
    {
        int hour = (int)countDownSecond / 3600;
        int minute = ((int)countDownSecond % 3600) / 60;
        int sec = ((int)countDownSecond) % 60;
        string showStr = string.Empty;
        if (!string.IsNullOrEmpty(showFarmat))
        {
            // The format gets hour, minute and second as arguments 0, 1 and 2. Without a format,
            // 3725 seconds shows as 1:2:5, with no padding.
            showStr = string.Format(showFarmat, hour, minute, sec);
        }
        else
        {
            showStr = hour + ":" + minute + ":" + sec;
        }
        text = showStr;
    }

    public void EndTime()
    {
        if (!string.IsNullOrEmpty(DoLuaFunction) && uigroup != null)
        {
            Game.LuaState luaState = uigroup.luaState;
            luaState.PushArg(this.gameObject, "UnityEngine.GameObject");
            luaState.CallFunc(DoLuaFunction, 0);
        }
    }

    public void StartRun() {
        isStart = true;
        ChangeShowTime();
    }
}
