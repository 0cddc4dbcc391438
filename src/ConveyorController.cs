/*
 * Drives a conveyor body along its right axis at the toggled speed scaled by its x scale, resets
 * it to its start once it is beyond distance, and scrolls a copied texture on scrollMesh at a
 * matching rate. Toggling on enables it and uses the tag as the speed index; toggling off stops
 * it.
 */
using UnityEngine;

public class ConveyorController : MovingBlock
{

    public MeshRenderer scrollMesh;

    public float[] velocities = { 1.0f };

    public float distance = 5.0f;
    private Material scrollMaterial;
    protected int velocityTag;

    public override void OnToggleOn(int tag)
    {
        enabled = true;
        base.OnToggleOn(tag);
        velocityTag = tag;
    }

    public override void OnToggleOff(int tag)
    {
        enabled = false;
        base.OnToggleOff(tag);
    }

    public float velocity
    {
        get
        {
            return velocities[velocityTag];
        }
    }

    protected Vector3 startPos;

    protected virtual void Start()
    {
        // Cached here because FixedUpdate reads it, so Start must run first.
        trans = transform;

        if (scrollMesh)
        {
            // Assigns a copy so that offset changes touch only this mesh.
            scrollMaterial = (Material)Instantiate(scrollMesh.material);
            scrollMesh.material = scrollMaterial;
        }


        startPos = rb.position;
    }
    protected Transform trans;
    protected void FixedUpdate()
    {
        rb.WakeUp();
        rb.velocity = transform.right * (velocity * trans.localScale.x);

        if (distance == 0 || (startPos - rb.position).magnitude > distance)
        {
            rb.position = startPos;
        }

        if (scrollMaterial)
        {
            scrollMaterial.mainTextureOffset = new Vector2(
                    0.0f,
                    -Time.time * velocity * 0.296f
                );
        }

    }


}
