/*
 * Sets the scene skybox to the serialized material when Load is called. If no material is
 * assigned, the current skybox stays.
 */
using UnityEngine;

namespace Assets.Target.App.Game.Utils
{
    public class LoadSkyBox : MonoBehaviour
    {
        [SerializeField]
        private Material m_Skybox;

        public void Load()
        {
            if (m_Skybox != null)
            {
                RenderSettings.skybox = m_Skybox;
            }
        }

    }
}
