/*
 * Activates only the location at the selected index and applies lighting from a day-time state.
 * The location comes either at random or from explicit indices, and both paths end in SetLocation,
 * which also sets up the lighting.
 */
using UnityEngine;

public class LocationController : MonoBehaviour
{
    public Location[] locations;
    public int selectedLocationId;
    public int selectedBattleFieldId;
    public Transform directionslLightTransform;
    public Light directionalLight;
    public DayTimeState[] dayTimeStates;
    public GunWithObjectPooling destroyParticlesPool;

    public bool isNeedTestLocation;
    public void SetRandomLocation()
    {
        // The integer Random.Range excludes its upper bound, so with 4 locations this yields 1, 2
        // or 3. Index 0 is used only when isNeedTestLocation is set.
        selectedLocationId = Random.Range(1, locations.Length);
        if(isNeedTestLocation)
        {
            selectedLocationId = 0;
        }
        selectedBattleFieldId = Random.Range(0, locations[selectedLocationId].battleFields.Length);
        SetLocation();
    }

    public void SetLocationById(int selectedLocationId, int selectedBattleFieldId)
    {
        this.selectedLocationId = selectedLocationId;
        this.selectedBattleFieldId = selectedBattleFieldId;
        SetLocation();
    }

    void SetLocation()
    {
        for (int i = 0; i < locations.Length; i++)
        {
            locations[i].SetActive(i == selectedLocationId);
        }
        SetRandomDayTimeState();
    }

    void SetRandomDayTimeState()
    {
        // The state index is fixed at 1, so that entry must exist. Fog is switched on when
        // Random.value falls within fogChance; otherwise the fog setting is left as it was.
        int selectedState = 1;
        directionalLight.intensity = dayTimeStates[selectedState].intensity;
        directionalLight.color = dayTimeStates[selectedState].lightColor;
        Vector3 angles = directionslLightTransform.eulerAngles;
        angles.x = dayTimeStates[selectedState].lightRotation;
        directionslLightTransform.eulerAngles = angles;
        RenderSettings.ambientSkyColor = dayTimeStates[selectedState].ambientColor;
        if (Random.value <= dayTimeStates[selectedState].fogChance)
        {
            RenderSettings.fog = true;
        }
        RenderSettings.skybox = dayTimeStates[selectedState].skybox;
    }

}
