/*
 * Once StartMove is called, moves a tracer along its local forward at 60 units per second. Within
 * 2 units of Target it stops and hides its mesh. Callers aim it with LookAt first.
 */
using UnityEngine;

public class BulletMover : BaseGameObject
{
    private bool _canMove = false;
    public Vector3 Target;
    private MeshRenderer Mesh;

    private void Start()
    {
        Mesh = GetComponentInChildren<MeshRenderer>();
    }

    private void FixedUpdate()
    {
        if (!_canMove)
            return;

        CachedTransform.Translate(Vector3.forward * Time.fixedDeltaTime * 60);

        if ((Target - transform.position).sqrMagnitude < 4)
        {
            _canMove = false;
            Mesh.enabled = false;
        }
    }

    /// <summary>
    /// Запуск функций, необходимых для запуска движения снаряда
    /// </summary>
    /// <param name="position">Позиция к которой нужно переместить</param>
    public void StartMove(Vector3 position)
    {
        Target = position;
        _canMove = true;

        // StartMove can run on a freshly taken object before Start has found the mesh.
        if (Mesh != null)
            Mesh.enabled = true;
    }

    private void Awake()
    {
        _canMove = false;
    }
}
