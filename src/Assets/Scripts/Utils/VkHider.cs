using UnityEngine;

public class VkHider : MonoBehaviour
{
    // Use this for initialization
    public virtual void Start()
    {
        // The object stays active only when the system language is Russian.
        if (Application.systemLanguage != SystemLanguage.Russian) gameObject.SetActive(false);
    }

    // Update is called once per frame
    public virtual void Update()
    {
    }
}
