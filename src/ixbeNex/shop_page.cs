/*
 * Shop tabs; none is -1, so the zero default of this enum is the package page.
 */
using DG.Tweening;
using lormeRel;
using UnityEngine;

namespace ixbeNex
{
    public enum shop_page : int
    {
        shop_page_none = -1,
        shop_page_package,
        shop_page_gold,
        shop_page_cash,
        shop_page_box,
    }
}
