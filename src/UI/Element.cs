/*
 * Empty UIBase subclass for prefabs the controller loads from Element/ paths.
 */
using UnityEngine;
using UnityEngine.UI;

using UI;

namespace UI
{
    public class Element : UIBase
    {
    }
}
