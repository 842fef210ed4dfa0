using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimController : MonoBehaviour
{
    Animator animator;
    int Attack;

    // Use this for initialization
    void Start()
    {
        animator = GetComponent<Animator>();
        // Hashed once in Start so each frame doesn't hash the string again.
        Attack = Animator.StringToHash("isAttack");
    }

    // Update is called once per frame
    void Update()
    {
        // The bool is set every frame, so it is true only while Z is held.
        if (Input.GetKey(KeyCode.Z))
        {
            animator.SetBool(Attack, true);
        }
        else
        {
            animator.SetBool(Attack, false);
        }
    }
}
