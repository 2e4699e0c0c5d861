namespace lormeRel {
    /// <summary>
    /// weapon.xml gunType. HANDGUN is 0; the seven values index Global's bullet price and sale
    /// count arrays.
    /// </summary>
    public enum GUN_TYPE {
        GUN_TYPE_HANDGUN = 0,
        GUN_TYPE_FIREGUN,
        GUN_TYPE_SUBMACHINE,
        GUN_TYPE_BAZOOKA,
        GUN_TYPE_LMG,
        GUN_TYPE_RIFLE,
        GUN_TYPE_SANDANG,
    }

    /// <summary>
    /// equip.xml equipType, in the slot order of the role's cap, vest, gloves, trousers and boots.
    /// </summary>
    public enum EQUIP_TYPE {
        EQUIP_TYPE_TOUKUI = 0,
        EQUIP_TYPE_CLOTH,
        EQUIP_TYPE_SHOUTAO,
        EQUIP_TYPE_KUZI,
        EQUIP_TYPE_XIEZI,
    }

    /// <summary>
    /// What a drop or a box gives; box.xml dropType and the network send it as a number (NetBox
    /// sends bullets as 1, grenades 3, remedies 5, guns 6 and armour 7).
    /// </summary>
    public enum PROP_ITEM {
        PROP_ITEM_NONE = 0,
        PROP_ITEM_BULLET,
        PROP_ITEM_MONEY,
        PROP_ITEM_BOMB1,
        PROP_ITEM_BOMB2,
        PROP_ITEM_HP,
        PROP_ITEM_GUN,
        PROP_ITEM_EQUIP,
        PROP_ITEM_SUIPIAN,
        PROP_ITEM_BOX,
        PROP_ITEM_ACTIVITYITEM,
    }

    /// <summary>
    /// Bullet kinds; 0 to 6 index the same price and sale count arrays as GUN_TYPE.
    /// </summary>
    public enum BULLET_TYPE {
        BulletBoom = 0,
        BulletCrit,
        BulletPenetration,
        BulletLightning,
        BulletPoison,
        BulletKw,
        BulletIce,
    }

    /// <summary>
    /// Positions in equip.xml's buffer list (structEquip.mBufferData).
    /// </summary>
    public enum BUFFER_TYPE {
        BUFFER_TYPE_HP = 0,
        BUFFER_TYPE_DEFENSE,
        BUFFER_TYPE_MOVESPD,
        BUFFER_TYPE_DAMAGE,
        BUFFER_TYPE_FIRERATE,
    }

    /// <summary>
    /// Achievement rows (achivement.xml, PlayerData.mAchiveValues) for the best weapon and
    /// equipment level.
    /// </summary>
    public enum en_Achivement {
        max_lv_weapon = 10,
        max_lv_equip = 11,
    }

    /// <summary>
    /// Achievement rows counted while fighting: each name ends in its row; 18 is the bitmask of
    /// monster kinds killed.
    /// </summary>
    public enum hangup_playerarhiveValue {
        hangup_playerarhiveValue_1 = 1,
        hangup_playerarhiveValue_2 = 2,
        hangup_playerarhiveValue_3 = 3,
        hangup_playerarhiveValue_4 = 4,
        hangup_playerarhiveValue_9 = 9,
        hangup_playerarhiveValue_12 = 12,
        hangup_playerarhiveValue_13 = 13,
        hangup_playerarhiveValue_14 = 14,
        hangup_playerarhiveValue_18 = 18,
    }

    /// <summary>
    /// Bits of Global.mBuyBuffer: EndlessView.keyBuyBuffer(i) sets bit i for wujinBuffer row i.
    /// </summary>
    public enum endlessBuffer {
        buffer_attckadd = 1 << 0,
    }
}
