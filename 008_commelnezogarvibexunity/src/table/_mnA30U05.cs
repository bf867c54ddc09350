using UnityEngine;


namespace com.melnezo.garvibex.unity.table
{
}
