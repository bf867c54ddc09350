/*
 * Serializable shop categories; None is 0, the enum's default value.
 */
using System;

namespace dorlavex.share.shop
{
    [Serializable]
    public enum EShopCategory
    {
        None,
		VatPham,
		Avatar,
        KhuyenMai
    }
}
