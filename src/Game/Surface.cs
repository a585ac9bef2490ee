/*
 * Spawns a dust effect at each contact point while any descendant of the director's current sets,
 * excluding each set's root, touches this surface; inactive children are included in the search,
 * and because it runs in OnCollisionStay, it spawns new particles on every physics step of
 * contact.
 */
using UnityEngine;

namespace Game
{
    public class Surface : MonoBehaviour
    {
        // 必要なパラーメータ
        [Header("Assets")]
        [SerializeField] private GameDirector gameDirector;
        [SerializeField] private GameObject dustParticle;
        void OnCollisionStay (Collision collision)
        {
            foreach(var set in gameDirector.GetCurrentSets())
            {
                if(set != null)
                {
                    // instantiate all the particle  
                    Transform[] transforms = set.GetComponentsInChildren<Transform>(true);
                    foreach (Transform child in transforms)
                    {
                        if (child.gameObject != set)
                        {
                            if(collision.gameObject == child.gameObject)
                            {
                                foreach (ContactPoint point in collision.contacts)
                                {
                                    Instantiate(dustParticle, point.point, Quaternion.identity);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
