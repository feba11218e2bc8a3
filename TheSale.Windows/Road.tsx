<?xml version="1.0" encoding="UTF-8"?>
<tileset version="1.2" name="Road" tilewidth="64" tileheight="64" tilecount="14" columns="0">
 <tile id="0">
  <image width="64" height="64" source="Content/Textures/TileSets/Road-B.png"/>
 </tile>
 <tile id="1">
  <image width="64" height="64" source="Content/Textures/TileSets/Road-BL.png"/>
 </tile>
 <tile id="2">
  <image width="64" height="64" source="Content/Textures/TileSets/Road-BR.png"/>
 </tile>
 <tile id="3">
  <image width="64" height="64" source="Content/Textures/TileSets/Road-IBL.png"/>
 </tile>
 <tile id="4">
  <image width="64" height="64" source="Content/Textures/TileSets/Road-IBR.png"/>
 </tile>
 <tile id="5">
  <image width="64" height="64" source="Content/Textures/TileSets/Road-Inside.png"/>
 </tile>
 <tile id="6">
  <image width="64" height="64" source="Content/Textures/TileSets/Road-Inside2.png"/>
 </tile>
 <tile id="7">
  <image width="64" height="64" source="Content/Textures/TileSets/Road-ITL.png"/>
 </tile>
 <tile id="8">
  <image width="64" height="64" source="Content/Textures/TileSets/Road-ITR.png"/>
 </tile>
 <tile id="9">
  <image width="64" height="64" source="Content/Textures/TileSets/Road-L.png"/>
 </tile>
 <tile id="10">
  <image width="64" height="64" source="Content/Textures/TileSets/Road-R.png"/>
 </tile>
 <tile id="11">
  <image width="64" height="64" source="Content/Textures/TileSets/Road-T.png"/>
 </tile>
 <tile id="12">
  <image width="64" height="64" source="Content/Textures/TileSets/Road-TL.png"/>
 </tile>
 <tile id="13">
  <image width="64" height="64" source="Content/Textures/TileSets/Road-TR.png"/>
 </tile>
</tileset>
