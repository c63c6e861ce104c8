using UnityEngine;

public class DistanceCheck : MonoBehaviour
{
    [Header("Настройки")]
    public Transform player;              // Ссылка на игрока
    public float targetDistance = 5f;     // Дистанция, после которой включается скрипт
    public MonoBehaviour monoBehaviour_;

    void Start()
    {
        // The target starts disabled and stays off until the player first comes within
        // targetDistance.
        monoBehaviour_.enabled = false;
    }


    void Update()
    {
        // Проверяем, назначен ли игрок
        if (player != null)
        {
            // Вычисляем расстояние между объектом и игроком
            float distance = Vector3.Distance(transform.position, player.position);

            // Enabling is one-way: nothing here turns the script off again when the player moves
            // back out of range.
            if (distance < targetDistance)
            {
                monoBehaviour_.enabled = true;
            }
        }
    }

    // Отрисовка радиуса в редакторе для удобства настройки
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, targetDistance);
    }
}
