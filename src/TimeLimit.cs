/*
 * Shows the remaining 24-hour rental time of a weapon (mType 0) or an equipment item as HH:MM:SS,
 * or dashes when the item's price is 0 or less.
 */
using System;
using lormeRel;
using UnityEngine;
using UnityEngine.UI;

public class TimeLimit : MonoBehaviour
{
    public int mIdx;
    public byte mType;
    public Text mText;

    void Update()
    {
        bool isRented = true;
        if (mType == 0)
        {
            if (NetWeaponData.s_Instance.getWeaponData(mIdx).Price <= 0)
            {
                isRented = false;
            }
        }
        else if (NetEquipData.s_Instance.getEquipData(mIdx).Price <= 0)
        {
            isRented = false;
        }

        if (!isRented)
        {
            mText.text = "-- : -- : --";
            return;
        }

        // Current Unix time in seconds, which is compared with the rent record's m_startTime.
        double nowSeconds = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds;
        NetRentItem rentItem = PlayerData.getRentItem(mIdx, mType);
        // Subtracts the seconds elapsed since the start from 86400: 3725 seconds elapsed leaves
        // 82675, which is shown as 22:57:55.
        int remain = (int)(86400d - (nowSeconds - rentItem.m_startTime));
        int hours = remain / 3600;
        int minutes = (remain - hours * 3600) / 60;
        int seconds = (remain - hours * 3600) % 60;
        mText.text = padTime(hours) + ":" + padTime(minutes) + ":" + padTime(seconds);
    }

    static string padTime(int value)
    {
        // Values under 10 get a leading zero.
        return (value < 10 ? "0" : "") + value;
    }
}
