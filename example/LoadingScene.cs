using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>Builds the loading screen (LoadingScence): LoadScene with its three tips, hidden at first.</summary>
    public static class LoadingScene
    {
        public static void Build()
        {
            GameObject root = new GameObject("LoadScene");
            LoadScene load = root.AddComponent<LoadScene>();
            for (int i = 1; i <= 3; i++)
            {
                Text tip = Wire.Add<Text>(root, "loadings_" + i);
                tip.text = "Tip " + i;
                tip.gameObject.SetActive(false);
                Wire.Set(load, "loadings_" + i, tip.gameObject);
            }
        }
    }
}
