using UnityEngine;
/// <summary>
/// Demo: the vertical axis moves the object along its facing, and it turns toward the mouse point.
/// </summary>
public class SimpleController : MonoBehaviour
{
    [SerializeField]
    private Transform _target;
    [SerializeField]
    private float _moveSpeed = 10.0f;

    private Transform _transform;
    private Camera _camera;
    private Vector3 _position;

    private void Awake()
    {
        _transform = transform;
        _camera = Camera.main;
    }

    private void Update()
    {
        _transform.Translate(Vector3.forward * Input.GetAxis("Vertical") * _moveSpeed * Time.deltaTime);

        // The camera's height is given as the depth, so a perspective camera looking down maps the
        // mouse onto the ground too.
        _position = _camera.ScreenToWorldPoint(Input.mousePosition + Vector3.forward * _camera.transform.position.y);
        // Flattening y keeps LookAt from pitching the object up or down.
        _position.y = 0;

        _target.position = _position;
        _transform.LookAt(_target);
    }
}
