/*
 * Seats a role in a car by parenting it to the car's "seat" child. When the car carries a Car
 * component, the role is then registered with PushRole before ResetComputeRender runs. The factory
 * returns null unless both role and car are given.
 */
using UnityEngine;

//组合类，用于将两个对象深度结合，我们这里特指角色和车

public class RoleCarCompositer
{
	public RoleCarCompositer(Role role, GameObject car, bool isHero)
	{
        if (role != null && null != car)
		{            
            role.Parent = Utility.FindChildTransform(car.transform, "seat");
			
			Car gameCar = car.GetComponent<Car>();

            if (null != gameCar)
            {
                gameCar.PushRole(role);
                gameCar.ResetComputeRender();
            }
		}
	}
}

public class RoleCarCompositerFactory
{
    private static RoleCarCompositerFactory instance = null;
    private RoleCarCompositerFactory() { }
    /// <summary>
    /// Created on first read, with no locking.
    /// </summary>
    public static RoleCarCompositerFactory Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new RoleCarCompositerFactory();
            }
            return instance;
        }
    }

    public RoleCarCompositer CreateCompositer(Role role, GameObject car, bool isHero)
    {
        if (role != null && null != car)
        {
            return new RoleCarCompositer(role, car, isHero);
        }
        return null;
    }
}
